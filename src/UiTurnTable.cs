/*
 * A singleton prize-wheel popup with eight slots, each paying a fixed coin amount shown on its
 * label. Self builds it from a prefab on first use, and SetShow stores a hide callback and opens
 * it with a scale-in and a banner ad. Pressing play picks a slot from a weighted table chosen by
 * curindex. Once the PlayCount preference exists, the spin waits on a rewarded video. The spin
 * coroutine then rotates the wheel, awards the coins and moves curindex through five tables. Hide
 * runs the callback once and shrinks the root before deactivating it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class UiTurnTable : ItemBase
{
    public static string UiName = "UI/UiTurnTable";

    private static UiTurnTable self;
    private Transform AniRoot;
    private Button Bt_Play;
    private Button Bt_Close;

    private Transform Center;
    /// <summary>
    /// Two children of the play button: its label and its video icon.
    /// </summary>
    private GameObject[] BtIcon = new GameObject[2];
    /// <summary>
    /// Selects which of the five weighted tables, 0 to 4, the next spin draws from; it advances
    /// after each completed spin.
    /// </summary>
    private int curindex;
    /// <summary>
    /// Guards the coroutine against overlapping spins.
    /// </summary>
    private bool isplaying;
    /// <summary>
    /// Coin payout per slot; the index matches the Item child name and the wheel angle.
    /// </summary>
    private int[] nubpar = new int[8];
    private Text[] textlist = new Text[8];
    private Action onHide;
    public UiTurnTable(Transform ts)
    {
        InitTrans(ts);
        AniRoot = ts.Find("Root");
        Bt_Play = AniRoot.Find("Bt_Play").GetComponent<Button>();
        Bt_Close = AniRoot.Find("Bt_Close").GetComponent<Button>();
        Center = AniRoot.Find("TableRoot");
        BtIcon[0] = AniRoot.Find("Bt_Play/Lb_Play").gameObject;
        BtIcon[1] = AniRoot.Find("Bt_Play/Mv_Icon").gameObject;
        Bt_Play.onClick.AddListener(PlayTurnTable);
        Bt_Close.onClick.AddListener(Hide);
        for (int i = 0; i < textlist.Length; i++)
        {
            textlist[i] = AniRoot.Find("TableRoot/Item" + i + "/Text").GetComponent<Text>();
        }
            nubpar=new int[8] { 1800, 180 , 3600, 300, 7200, 480, 600, 900 };
        // Each slot shows the coins it pays.
        for (int i = 0; i < textlist.Length; i++)
        {
            textlist[i].text = nubpar[i].ToString();
        }
    }
    /// <summary>
    /// Loads the prefab under the UI root and wraps it the first time this is read; later reads
    /// return the same instance.
    /// </summary>
    public static UiTurnTable Self
    {

        get
        {
            if (self == null)
            {
                GameObject root = ToolManager.Self.LoadObj(UiName, GameManager.Self.UiRoot);
                self = new UiTurnTable(root.transform);

            }
            return self;
        }
    }
    public void SetShow(Action action = null)
    {
        // isplaying is reset here so PlayTurnTable accepts a spin on each opening.
        onHide = action;
        isplaying = false;
        Show();
       
    }

    public void PlayTurnTable()
    {

        // Close stays hidden until the spin ends or the ad fails, so the popup can't be dismissed
        // mid-spin.
        Bt_Close.gameObject.SetActive(false);
        // Each table holds ten slot indices, and repeats act as weights. For curindex 0, slot 1
        // (180 coins) is drawn 3 times in 10, and slots 0, 2 and 4 never.
        List<int> par = new List<int>();
        if (curindex == 0)
        {
            par.Add(1);
            par.Add(1);
            par.Add(1);
            par.Add(3);
            par.Add(3);
            par.Add(3);
            par.Add(5);
            par.Add(5);
            par.Add(6);
            par.Add(7);
        }
        else if (curindex == 1)
        {
            par.Add(0);
            par.Add(0);
            par.Add(1);
            par.Add(1);
            par.Add(5);
            par.Add(5);
            par.Add(6);
            par.Add(6);
            par.Add(7);
            par.Add(7);
        }
        else if (curindex == 2)
        {
            par.Add(0);
            par.Add(0);
            par.Add(3);
            par.Add(3);
            par.Add(5);
            par.Add(5);
            par.Add(6);
            par.Add(6);
            par.Add(7);
            par.Add(7);
        }
        else if (curindex == 3)
        {
            par.Add(0);
            par.Add(0);
            par.Add(2);
            par.Add(2);
            par.Add(4);
            par.Add(4);
            par.Add(1);
            par.Add(1);
            par.Add(7);
            par.Add(7);
        }
        else if (curindex == 4)
        {
            par.Add(0);
            par.Add(0);
            par.Add(2);
            par.Add(2);
            par.Add(4);
            par.Add(4);
            par.Add(6);
            par.Add(6);
            par.Add(7);
            par.Add(7);
        }
        // Random.Range with int bounds excludes the upper bound, so any of the ten entries can be
        // drawn.
        int endindex = par[UnityEngine.Random.Range(0,par.Count)];
        // With no stored PlayCount the spin is free. Otherwise a rewarded video must succeed
        // first; a failure shows a tip and restores the Close button.
        if (!PlayerPrefs.HasKey("PlayCount"))
        {
            ToolManager.Self.StartCoroutine(PlayTurnTable(endindex));
        }
        else
        {
            SdkManager.Self.PlayVideoAd((bool state) =>
            {
                if (state) {
                    ToolManager.Self.StartCoroutine(PlayTurnTable(endindex));
                }
                else
                {
                    UiTip.Self.SetShow("广告播放失败");
                    Bt_Close.gameObject.SetActive(true);
                }
            });

        }
    }
    /// <summary>
    /// 开始转盘
    /// </summary>
    /// <returns></returns>
    public IEnumerator PlayTurnTable(int endindex)
    {
        if (!isplaying)//不是正在抽奖状态才可以抽奖
        {
            isplaying = true;//现在正在抽奖状态
            // Two fast linear turns (1800, then 1080 degrees) make up the spin; the final turn
            // lands on the prize at 45 degrees per slot.
            Center.DORotate(new Vector3(0, 0, -1800), 1, RotateMode.FastBeyond360).SetEase(Ease.Linear);
            yield return new WaitForSeconds(1);

            //旋转一会儿,然后一个一个的速度慢下来
            Center.DORotate(new Vector3(0f, 0, -1080), 0.8f, RotateMode.FastBeyond360).SetEase(Ease.Linear);
            yield return new WaitForSeconds(0.8f);

            // Duration scales with the slot so the last leg keeps a steady speed. For example,
            // endindex 4 ends at -180 degrees after 0.2 s and pays nubpar[4] = 7200 coins;
            // endindex 0 takes no time.
            Center.DORotate(new Vector3(0f, 0, -45 * endindex), 0.05f * endindex, RotateMode.FastBeyond360).SetEase(Ease.Linear);
            yield return new WaitForSeconds(0.05f * endindex);
            ConfigManager.UpdateCoin(nubpar[endindex], true);
            // Wraps after 4 so the five tables cycle. The new value is saved under PlayCount, so
            // later spins need a video.
            curindex += 1;
            if (curindex > 4){
                 curindex = 0;
            }
                PlayerPrefs.SetInt("PlayCount", curindex);
                if (!PlayerPrefs.HasKey("PlayCount"))
                {
                   
                    BtIcon[0].SetActive(true);
                    BtIcon[1].SetActive(false);
                }

            isplaying = false;
            Bt_Close.gameObject.SetActive(true);
        }
        else
        {
            Debug.Log("正在转点立马");
        }
    }







    /// <summary>
    /// 显示
    /// </summary>
    public override void Show()
    {
        base.Show();
        SdkManager.Self.PlayBannerAd();
        // Starts from zero scale so the popup grows to the GameManager scale factors over 0.3 s.
        AniRoot.localScale = Vector3.zero;
        AniRoot.DOScale(new Vector3(GameManager.Self.XBigCoefficient,
            GameManager.Self.YBigCoefficient,
            GameManager.Self.ZBigCoefficient),
            0.3f).SetEase(Ease.InCubic);
    }
    /// <summary>
    /// 关闭
    /// </summary>
    public override void Hide()
    {
        SdkManager.Self.RemoveBannerAd();
        // The callback is cleared after it runs, so a second Hide does not call it again.
        if (onHide!=null) {
            onHide();
            onHide = null;
        }
        // base.Hide runs only after the 0.5 s shrink finishes, so the root stays visible while it
        // animates out.
        AniRoot.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InCubic).OnComplete(() =>
        {
            base.Hide();
        });


    }
}
