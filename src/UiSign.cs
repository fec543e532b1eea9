/*
 * Offers the sign-in reward for the day stored in PlayerPrefs "SignDay". SetShow shows the day and
 * day × 100 coins, with the claim button only if "HasSignDay" holds a different day. ClickGet
 * records the day, pays through ConfigManager.UpdateCoin, flies coins from the button to
 * UiGameBegin's coin root and hides the button. PlayerPrefs.GetInt gives 0 for a missing key, so
 * with neither key set the button stays hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 签到: the day of GameManager.StartLoad's "SignDay" pays SignDay x 100 coins once; "HasSignDay"
/// keeps the last day claimed.
/// </summary>
public class UiSign : ItemBase
{
    static UiSign self;
    public static string UiName = "UI/UiSign";
    Transform AniRoot;
    Text Lb_Day;
    Text Lb_Coin;
    Button Bt_Get;
    Button Bt_Close;
    public static UiSign Self
    {
        get
        {
            if (self == null)
            {
                GameObject root = BaseManage<ToolManager>.Self.LoadObj(UiName, GameManager.Self.UiRoot);
                self = new UiSign(root.transform);
            }

            return self;
        }
    }
    public UiSign(Transform ts)
    {
        InitTrans(ts);
        AniRoot = ts.Find("Root");
        Lb_Day = ts.Find("Root/Lb_Day").GetComponent<Text>();
        Lb_Coin = ts.Find("Root/Lb_Coin").GetComponent<Text>();
        Bt_Get = ts.Find("Root/Bt_Get").GetComponent<Button>();
        Bt_Close = ts.Find("Root/Bt_Close").GetComponent<Button>();
        Bt_Get.onClick.AddListener(ClickGet);
        Bt_Close.onClick.AddListener(Hide);
        base.Hide();
    }
    public void SetShow()
    {
        int day = PlayerPrefs.GetInt("SignDay");
        Lb_Day.text = "第" + day + "天";
        // Day 3 shows "第3天" and 300.
        Lb_Coin.text = (day * 100).ToString();
        // A claimed day shows no claim button.
        Bt_Get.gameObject.SetActive(PlayerPrefs.GetInt("HasSignDay") != day);
        Show();
    }
    void ClickGet()
    {
        int day = PlayerPrefs.GetInt("SignDay");
        // The day is recorded before paying, so reopening the panel on that day shows no button.
        PlayerPrefs.SetInt("HasSignDay", day);
        ConfigManager.UpdateCoin(day * 100, true);
        UiCoinAni.Self.ShowCoinAni(Bt_Get.transform.position, UiGameBegin.Self.coinroot.position, day * 100);
        Bt_Get.gameObject.SetActive(false);
    }
    public override void Show()
    {
        base.Show();
        // The panel grows from zero to GameManager's per-axis scale over 0.3 s.
        AniRoot.localScale = Vector3.zero;
        AniRoot.DOScale(new Vector3(GameManager.Self.XBigCoefficient, GameManager.Self.YBigCoefficient, GameManager.Self.ZBigCoefficient), 0.3f).SetEase(Ease.InCubic);
    }
    public override void Hide()
    {
        // The shrink takes 0.5 s before base.Hide runs.
        AniRoot.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InCubic).OnComplete(() => { base.Hide(); });
    }
}
