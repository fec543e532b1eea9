/*
 * Plays clips from Resources/Sound on three channels: one looping background source and two pools
 * of one-shot sources, for player and other sounds. Every source is cloned from the child named
 * sourceAudio. Enable flags block new sounds on a channel, and channel volumes multiply the volume
 * given per call. A one-shot source is reused once DisableSource turns it off just after its clip
 * ends. SetBackSound and SetPlayerAndOtherSound mute or restore whole channels; SdkManager calls
 * them around videos.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// 声音管理器
/// </summary>
public class SoundHelper : MonoBehaviour
{
    //声音轨道模板
    AudioSource sourceAudio;
    //背景音乐轨道
    AudioSource backSource;

    //获取场景中的所有音频受资源文件
    public List<string> SoundResNameList = new List<string>();
    public bool IsLoadAllSound;
    //背景音乐开关
    private bool backSoundEnable = true;
    //玩家音乐开关
    private bool playerSoundEnable = true;
    //其他音乐开关
    private bool otherSoundEnable = true;
    /// <summary>
    /// Only the first Awake sets this, so later instances never become Self.
    /// </summary>
    private static SoundHelper self = null;
    public static SoundHelper Self
    {
        get
        {
           
            return self;
        }
    }
    //玩家音频集合
    private List<AudioSource> playerAudio = new List<AudioSource>();
    //其他音频集合
    private List<AudioSource> otherAudio = new List<AudioSource>();


    /// <summary>
    /// 背景音乐开关
    /// </summary>
    public bool BackSoundEnable
    {
        // Only the flag changes; sounds already playing go on, and only new PlaySound and
        // RePlaySound calls are blocked.
        set
        {
            backSoundEnable = value;
        }
    }

    /// <summary>
    /// 玩家音乐开关
    /// </summary>
    public bool PlayerSoundEnable
    {
        set
        {
            playerSoundEnable = value;
        }
    }

    /// <summary>
    /// 其他开关
    /// </summary>
    public bool OtherSoundEnable
    {
        set
        {
            otherSoundEnable = value;
        }
    }


    //背景音量
    private float soundValBack = 1;
    //玩家音量
    private float soundValPlayer = 1;
    //其他音量
    private float soundValOther = 1;
    /// <summary>
    /// 背景音量setting
    /// </summary>
    public float SoundValBack
    {
        // Applies the new base volume to the background source at once; PlaySound later multiplies
        // it by its per-call volume.
        set
        {
            soundValBack = value;
            if (backSource != null)
            {
                backSource.volume = soundValBack;
            }
        }
    }

    /// <summary>
    /// 背景减声音
    /// </summary>
    /// <param name="val"></param>
    public void SmoothBackSound(float val, float time)
    {
    }
    /// <summary>
    /// 玩家音量
    /// </summary>
    public float SoundValPlayer
    {
        set
        {
            soundValPlayer = value;
            // Only existing player sources change; a new one gets soundValPlayer when it plays.
            foreach (AudioSource item in playerAudio)
            {
                item.volume = soundValPlayer;
            }
        }
    }
    /// <summary>
    /// 其他音量
    /// </summary>
    public float SoundValOther
    {
        set
        {
            soundValOther = value;
            foreach (AudioSource item in otherAudio)
            {
                item.volume = soundValOther;
            }
        }
    }
    void Awake()
    {
        if (self == null)
            self = this;
        // Throws unless a child named sourceAudio with an AudioSource exists; every source that
        // gets played is cloned from it.
        sourceAudio = this.transform.Find("sourceAudio").GetComponent<AudioSource>();
        if (backSource != null)
            backSource.enabled = false;
        foreach (AudioSource item in playerAudio)
        {
            item.enabled = false;
        }
        foreach (AudioSource item in otherAudio)
        {
            item.enabled = false;
        }
        // Replaces whatever the Inspector held with this fixed list of names.
        SoundResNameList = new List<string>
        {
            "buttondown", "buttonup", "buttonx","countdown","endlost","Endwin","gamestart","getcoin","ingame","inmenu","inready","levelup",
            "lockcar","newcar","newcar2","offline","speedup","start","TireScreech-1","TireScreech-2","TireScreech-3","TireScreech-4",
        };
    }
    /// <summary>
    /// 始终播放音效
    /// </summary>
    /// <param name="name">音效名称</param>
    /// <param name="type">类型  1背景音乐  2玩家音乐  3其他音效</param>
    public void RePlaySound(string name, int type, float soundval = 1, float overtime = 0.5f)
    {
        // After these checks only type 1 is handled: types 2 and 3 return without playing, and
        // with backSource still null nothing plays either, since PlaySound is what creates it.
        if (type == 1 && backSoundEnable == false)
        {
            return;
        }
        else if (type == 2 && playerSoundEnable == false)
        {
            return;
        }
        else if (type == 3 && otherSoundEnable == false)
        {
            return;
        }
        if (type == 1)
        {
            if (backSource != null)
            {
                if (backSource.clip != null && backSource.clip.name.Equals(name))
                {
                    if (backSource.enabled)
                    {
                        // For the clip already on an enabled background source, SmoothBackSound is
                        // called, whose body is empty, so the clip is not restarted.
                        SmoothBackSound(soundval, overtime);
                    }
                    else
                    {
                        PlaySound(name, type, soundval);
                    }
                }
                else
                {
                    // A different clip name goes to PlaySound, which swaps the clip on the same
                    // background source.
                    PlaySound(name, type, soundval);
                }
            }
        }
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="name">音效名称</param>
    /// <param name="type">类型  1背景音乐  2玩家音乐  3其他音效</param>
    public void PlaySound(string name, int type, float soundval = 1)
    {
        AudioClip clip = null;
        if (type == 1 && backSoundEnable == false)
        {
            return;
        }
        else if (type == 2 && playerSoundEnable == false)
        {
            return;
        }
        else if (type == 3 && otherSoundEnable == false)
        {
            return;
        }
        //背景音乐
        if (type == 1)
        {
            // Asking for the clip already on the background source does nothing, so repeated calls
            // don't restart it.
            if (backSource != null && backSource.clip != null && backSource.clip.name == name)
            {
                return;
            }
            clip = LoadSound(name);
            if (backSource == null)
            {
                // The background source is created on first use and kept, so later calls only swap
                // its clip.
                backSource = Instantiate(sourceAudio);
                backSource.transform.parent = this.transform;
            }
            backSource.enabled = true;
            backSource.clip = clip;
            backSource.Play();
            backSource.loop = true;
            // Volume is the channel volume times the per-call factor, e.g. 0.5 × 0.8 = 0.4.
            backSource.volume = soundValBack * soundval;
        }
        else
        {
            // Type 3 uses the other pool; any other value except 1 uses the player pool.
            List<AudioSource> pool = playerAudio;
            float soundV = soundValPlayer;
            if (type == 3)
            {
                pool = otherAudio;
                soundV = soundValOther;
            }
            clip = LoadSound(name);
            if (clip != null)
            {
                AudioSource item = null;
                // Takes the first disabled source in the pool. DisableSource turns a source off
                // after its clip, so a disabled source is free.
                for (int i = 0; i < pool.Count; i++)
                {
                    if (pool[i].enabled == false)
                    {
                        item = pool[i];
                        break;
                    }
                }
                if (item == null)
                {
                    // With no free source the pool grows by one clone, and sources are never
                    // removed from it.
                    item = Instantiate(sourceAudio);
                    item.transform.parent = this.transform;
                    pool.Add(item);
                }
                if (item != null)
                {
                    item.enabled = true;
                    item.clip = clip;
                    item.Play();
                    item.loop = false;
                    item.volume = soundV * soundval;
                    // The 0.1 s margin lets the clip finish before the source is freed; e.g. a 2 s
                    // clip frees its source after 2.1 s.
                    StartCoroutine(DisableSource(item, clip.length + 0.1f));
                }
            }
        }
    }
    
    /// <summary>
    /// Disabling only marks the source free for the pool search in PlaySound; it is not destroyed.
    /// </summary>
    private IEnumerator DisableSource(AudioSource source, float time)
    {
        yield return new WaitForSeconds(time);
        source.enabled = false;
    }

    /// <summary>
    /// 加载音乐
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public AudioClip LoadSound(string name)
    {
        // The as-cast yields null when the asset is missing or is not an AudioClip; the one-shot
        // branch then plays nothing.
        return Resources.Load("Sound/" + name) as AudioClip;
    }

    public void StopOtherSound()
    {
        for (int i = 0; i < otherAudio.Count; i++)
        {
            // Pausing keeps the sources enabled until their DisableSource timers run out.
            otherAudio[i].Pause();
        }
    }


    /// <summary>
    /// 监控音乐开关
    /// 声音统一处理
    /// </summary>
    public void SetBackSound(bool Check)
    {
        // DebugLog prints only in the editor.
        BaseManage<ToolManager>.Self.DebugLog(Check);
        if (Check)
        {
            backSoundEnable = true;
            if (backSource != null)
            {
                if(!backSource.isPlaying)
                    backSource.Play();
                // Restoring sets the base channel volume, so any per-call factor from PlaySound is
                // dropped.
                backSource.volume = soundValBack;
            }
        }
        else
        {
            backSoundEnable = false;
            BaseManage<ToolManager>.Self.DebugLog(backSource);
            if (backSource != null)
            {
                backSource.Pause();
                // The source is paused and zeroed but kept, so SetBackSound(true) can play it
                // again with the same clip.
                backSource.volume = 0;
            }               
        }
    }

    public void SetPlayerAndOtherSound(bool Check)
    {
        if (Check)
        {
            // Only sources that already exist are changed; new ones take their volume from
            // soundValPlayer or soundValOther.
            for (int i = 0; i < playerAudio.Count; i++)
            {
                playerAudio[i].volume = soundValPlayer;

            }
            for (int i = 0; i < otherAudio.Count; i++)
            {
                otherAudio[i].volume = soundValOther;
            }
            PlayerSoundEnable = true;
            OtherSoundEnable = true;
        }
        else
        {
            // Muting zeroes existing sources, and the flags make PlaySound return early for types
            // 2 and 3 until they are restored.
            for (int i = 0; i < playerAudio.Count; i++)
            {
                playerAudio[i].volume = 0;
            }
            for (int i = 0; i < otherAudio.Count; i++)
            {
                otherAudio[i].volume = 0;
            }
            PlayerSoundEnable = false;
            OtherSoundEnable = false;
        }
    }
}
