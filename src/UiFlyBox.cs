/*
 * Popup that trades a watched video ad for one good box, created once on first use through Self.
 * Show adds a banner ad and grows the panel, and Hide removes the banner and shrinks it before
 * deactivating. Unlike the other panels, the constructor does not hide it, so its starting state
 * follows the prefab.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UiFlyBox : ItemBase
{
    public static string UiName = "UI/UiFlyBox";
    private static UiFlyBox self;
    private Transform AniRoot;
    private Button Bt_Mv;
    private Button Bt_Close;

    public UiFlyBox(Transform ts)
    {
        InitTrans(ts);
        AniRoot = ts.Find("Root");
        Bt_Close = AniRoot.Find("Bt_Close").GetComponent<Button>();
        Bt_Mv = AniRoot.Find("Bt_Double").GetComponent<Button>();
        Bt_Close.onClick.AddListener(Hide);
        Bt_Mv.onClick.AddListener(ClickMv);
    }

    public static UiFlyBox Self
    {
        get
        {
            if (self == null)
            {
                var go = BaseManage<ToolManager>.Self.LoadObj(UiName, GameManager.Self.UiRoot);
                self = new UiFlyBox(go.transform);
            }

            return self;
        }
    }

    public override void Show()
    {
        base.Show();
        SdkManager.Self.PlayBannerAd();
        AniRoot.localScale = Vector3.zero;
        AniRoot.DOScale(new Vector3(GameManager.Self.XBigCoefficient, GameManager.Self.YBigCoefficient, GameManager.Self.ZBigCoefficient), 0.3f).SetEase(Ease.InCubic);
    }

    public override void Hide()
    {
        SdkManager.Self.RemoveBannerAd();
        AniRoot.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InCubic).OnComplete(() => { base.Hide(); });
    }

    public void SetShow()
    {
        Show();
    }

    public void ClickMv()
    {
        SdkManager.Self.PlayVideoAd((state) =>
        {
            if (state)
            {
                // On success FlyBoxTime is set to 120 and the start screen's fly box button is
                // hidden before the good box is granted and animated. A failed ad grants nothing
                // and leaves the popup open.
                ConfigManager.CurPlayerConfig.FlyBoxTime = 120;
                UiGameBegin.Self.Bt_FlyBox.gameObject.SetActive(false);

                ConfigManager.AddGoodBox(1, true);
                UiBoxAni.Self.SetShow(2, Bt_Mv.transform.position, UiGameBegin.Self.Bt_GoodBox.transform.position);
                Hide();
            }
            else
            {
                SdkManager.Self.DotCallAndroid(4, 1, 2, 9);
                UiTip.Self.SetShow("广告播放失败");
            }
        });
    }
}
