/*
 * Bridges the game to Android calls and analytics. InitUM splits a platform string, starts
 * analytics and asks a server for a switch flag, which is later written into GameManager. InitAD
 * must run before any Android call goes out; until then, or while isneedplaymv is false, the calls
 * only log or do nothing. PlayVideoAd registers a callback that OnRewardADSuccess or
 * OnRewardADFailed fires once and then clears. When the stored sound setting reads 0, game sound
 * is muted for the video and restored on the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Umeng;
using DG.Tweening;
using UnityEngine.Networking;

/// <summary>
/// 游戏SDK管理
/// </summary>
public class SdkManager : MonoBehaviour
{
    public bool isneedplaymv;
    private AndroidJavaClass _AJC;
    public string CurChannel = "4399";
    /// <summary>
    /// Server of the video switch request; the scene may point it elsewhere.
    /// </summary>
    public string SwitchServer = "http://ad.example:9565";

    /// <summary>
    /// Awake sets this field, so Self returns null until an instance has woken.
    /// </summary>
    [HideInInspector]
    private static SdkManager self = null;

    private SdkManager()
    {
    }

    public static SdkManager Self
    {
        get
        {
            return self;
        }
    }

    /// <summary>
    /// PlayVideoAd adds handlers here; both result methods invoke them once and then clear the
    /// event.
    /// </summary>
    private event Action<bool> AdPlayResult;

    public void Awake()
    {
        isneedplaymv = false;
        self = this;
        DontDestroyOnLoad(this);
    }

    public void InitUM(string arg)
    {
        // arg must hold five fields joined by '@': app key, channel, play flag, sp value and
        // version. Fewer parts throw IndexOutOfRangeException; e.g. "k@c@1@s@v" sets isneedplaymv
        // to true and channel to c.
        string[] parts = arg.Split('@');
        string appKey = parts[0];
        string channel = parts[1];
        string playFlag = parts[2];
        string spValue = parts[3];
        string version = parts[4];
        if (playFlag == "1")
        {
            isneedplaymv = true;
        }
        else
        {
            isneedplaymv = false;
        }
        CurChannel = channel;
        // The request runs as a coroutine, so analytics starts before the reply arrives.
        StartCoroutine(WaitRequestWWW(SwitchServer + "/game/api/showatvt?id=YOUR_GAME_ID&sp=" + spValue + "&ver=" + version));
        Umeng.Analytics.StartWithAppKeyAndChannelId(appKey, channel);
    }

    public IEnumerator WaitRequestWWW(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
        {
            // The platform sends InitUM at start, in the Loading scene, before the Game scene's
            // GameManager exists; the reply waits for it.
            while (GameManager.Self == null)
            {
                yield return null;
            }
            // The reply is split on '#' and only its first field is read: "1" turns SwitchSign on
            // and any other value turns it off.
            string[] parts = www.text.Split('#');
            Debug.Log(www.text);
            if (parts[0] == "1")
            {
                GameManager.Self.SwitchSign = true;
            }
            else
            {
                GameManager.Self.SwitchSign = false;
            }
        }
        else
        {
            // On a request error SwitchSign is left as it was.
            Debug.LogError(www.error);
        }
    }

    public void InitAD(string Path)
    {
        // Until this runs, _AJC is null and all Android calls are skipped, even when isneedplaymv
        // is true; a video then fails at once.
        _AJC = new AndroidJavaClass(Path);
    }

    public void PlayBannerAd()
    {
        CallAndroidInterface("PlayBannerAd");
        // Logs a statistics event with the fixed numbers 4, 1, 1, 11; RemoveBannerAd sends 4, 1,
        // 2, 11.
        DotCallAndroid(4, 1, 1, 11);
    }

    public void RemoveBannerAd()
    {
        CallAndroidInterface("RemoveBannerAd");
        DotCallAndroid(4, 1, 2, 11);
    }

    public void PlayInteractionAd()
    {
        CallAndroidInterface("PlayInteractionAd");
    }

    public void PlayVideoAd(Action<bool> playResult)
    {
        // PlayerPrefs returns 0 for a missing key, so with no saved setting the sound is muted
        // during the video.
        int soundSwitch = PlayerPrefs.GetInt("SoundSwtich");
        if (soundSwitch == 0)
        {
            SoundHelper.Self.SetBackSound(false);
            SoundHelper.Self.SetPlayerAndOtherSound(false);
        }
        // Handlers add up, so a second call before a result adds another handler, and every
        // pending handler gets the same result.
        AdPlayResult += playResult;
        CallAndroidInterface("PlayVideoAd");
        // No Android call was made, so no answer will come: the video fails at once.
        if (!isneedplaymv || _AJC == null)
        {
            OnRewardADFailed();
        }
    }

    public void DotCallAndroid(int type, int id, int nub, int intindex)
    {
        if (isneedplaymv)
        {
            if (_AJC != null)
            {
                _AJC.CallStatic("statisticsEvent", type, id, nub, intindex);
            }
        }
        else
        {
            Debug.Log("编辑器模式");
        }
    }

    public void CallAndroidInterface(string InterName)
    {
        // Both helpers need isneedplaymv and a loaded _AJC. With the flag off they log; with the
        // flag on and no class they do nothing.
        if (isneedplaymv)
        {
            if (_AJC != null)
            {
                _AJC.CallStatic(InterName);
            }
        }
        else
        {
            Debug.Log("编辑器模式");
        }
    }

    public void OnRewardADSuccess()
    {
        // The null check turns a second result, or a result with no pending video, into a no-op,
        // including the sound restore.
        if (AdPlayResult != null)
        {
            AdPlayResult(true);
            AdPlayResult = null;
            int soundSwitch = PlayerPrefs.GetInt("SoundSwtich");
            if (soundSwitch == 0)
            {
                SoundHelper.Self.SetBackSound(true);
                SoundHelper.Self.SetPlayerAndOtherSound(true);
            }
        }
    }

    public void OnRewardADFailed()
    {
        if (AdPlayResult != null)
        {
            AdPlayResult(false);
            AdPlayResult = null;
            int soundSwitch = PlayerPrefs.GetInt("SoundSwtich");
            if (soundSwitch == 0)
            {
                SoundHelper.Self.SetBackSound(true);
                SoundHelper.Self.SetPlayerAndOtherSound(true);
            }
        }
    }
}
