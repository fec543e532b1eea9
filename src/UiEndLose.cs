/*
 * Shows an end panel once the round stops. SetShow computes the reward, stops the AI and the
 * player, opens the panel and stops GameManager's coroutines. Either button then returns to the
 * begin screen, plays the coin burst, credits the reward and shrinks the panel. isclaimed blocks
 * repeat taps.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UiEndLose : ItemBase
{
    private static UiEndLose self;
    private Text LbCoin;
    private Button Bt_Get;
    private Button Bt_Double;
    private int RewardCoin;
    private Transform AniRoot;
    // Set by the first claim; the panel stays active through the 0.5 s shrink.
    private bool isclaimed;
    public static string UiName = "UI/UiEndLose";
    public UiEndLose(Transform ts)
    {
        InitTrans(ts);
        AniRoot = transform.Find("Root");
        Bt_Get = AniRoot.Find("Bt_Get").GetComponent<Button>();
        Bt_Double = AniRoot.Find("Button").GetComponent<Button>();
        LbCoin = AniRoot.Find("Lb_Coin").GetComponent<Text>();
        Bt_Get.onClick.AddListener(ClickGet);
        Bt_Double.onClick.AddListener(ClickDouble);
        base.Hide();
    }
    //单例属性
    public static UiEndLose Self
    {
        get
        {
            if (self == null)
            {
                GameObject Obj = BaseManage<ToolManager>.Self.LoadObj(UiName, GameManager.Self.UiRoot);
                self = new UiEndLose(Obj.transform);
            }
            return self;
        }
    }

    /// <summary>
    /// ClickDouble and ClickGet run the same steps, and both start the coin burst from Bt_Get's
    /// position.
    /// </summary>
    private void ClickDouble()
    {
        if (isclaimed)
        {
            return;
        }
        isclaimed = true;
        UiGameBegin.Self.SetShow();
        UiGame.Self.Hide();
        GameManager.Self.SetNext(false);
        UiCoinAni.Self.ShowCoinAni(Bt_Get.transform.position,UiGameBegin.Self.coinroot.position,RewardCoin);
        ConfigManager.UpdateCoin(RewardCoin, true);
        Hide();
    }

    private void ClickGet()
    {
        if (isclaimed)
        {
            return;
        }
        isclaimed = true;
        UiGameBegin.Self.SetShow();
        UiGame.Self.Hide();
        GameManager.Self.SetNext(false);
        UiCoinAni.Self.ShowCoinAni(Bt_Get.transform.position, UiGameBegin.Self.coinroot.position, RewardCoin);
        ConfigManager.UpdateCoin(RewardCoin, true);
        Hide();
    }

    public void SetShow()
    {
        // Returns without change while UiEnding is showing or this panel is already open, so a
        // repeat call cannot recompute the reward or reset isclaimed.
        if (UiEnding.Self.Father.activeSelf)
        {
            return;
        }
        if (Father.activeSelf)
        {
            return;
        }
        // The reward is the collected coin count times CaseIndex, so 15 coins at CaseIndex 3 give
        // 45.
        RewardCoin = PeopleController.Self.CoinNub * ConfigManager.CurPlayerConfig.CaseIndex;
        LbCoin.text = RewardCoin.ToString();
        isclaimed = false;
        AiManager.Self.StopAiRun();
        PeopleController.Self.StopGame();
        Show();
        // This also ends any coroutine hosted on GameManager, such as a running UiCoinAni burst;
        // the DOTween scale started in Show is not a coroutine and keeps running.
        GameManager.Self.StopAllCoroutines();
    }
    public override void Show()
    {
        base.Show();
        AniRoot.localScale = Vector3.zero;
        AniRoot.DOScale(new Vector3(GameManager.Self.XBigCoefficient, GameManager.Self.YBigCoefficient, GameManager.Self.ZBigCoefficient), 0.3f).SetEase(Ease.InCubic);
    }
    public override void Hide()
    {
        // base.Hide runs only when the 0.5 s shrink completes, so the panel stays active and
        // clickable until then.
        AniRoot.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InCubic).OnComplete(() => { base.Hide(); });

    }
}
