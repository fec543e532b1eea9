/*
 * Displays a short message. SetShow sets the text, moves the panel last among its siblings so it
 * draws over the rest of the UI, and scales it in. It then starts a two-second wait on AutoIE that
 * ends in Hide.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Short message above the other screens; it hides itself two seconds later.
/// </summary>
public class UiTip : ItemBase
{
    static UiTip self;
    public static string UiName = "UI/UiTip";
    Transform AniRoot;
    Text Lb_Tip;
    public static UiTip Self
    {
        get
        {
            if (self == null)
            {
                GameObject root = BaseManage<ToolManager>.Self.LoadObj(UiName, GameManager.Self.UiRoot);
                self = new UiTip(root.transform);
            }

            return self;
        }
    }
    public UiTip(Transform ts)
    {
        InitTrans(ts);
        AniRoot = ts.Find("Root");
        Lb_Tip = ts.Find("Root/Text").GetComponent<Text>();
        base.Hide();
    }
    public void SetShow(string str)
    {
        Lb_Tip.text = str;
        transform.SetAsLastSibling();
        Show();
        // Every call starts its own wait: a second tip shown 1.5 s after the first is hidden 0.5 s
        // later, by the first wait.
        AutoIE.Self.StartCoroutine(WaitAndHide());
    }
    IEnumerator WaitAndHide()
    {
        yield return new WaitForSeconds(2);
        Hide();
    }
    public override void Show()
    {
        base.Show();
        AniRoot.localScale = Vector3.zero;
        AniRoot.DOScale(new Vector3(GameManager.Self.XBigCoefficient, GameManager.Self.YBigCoefficient, GameManager.Self.ZBigCoefficient), 0.3f).SetEase(Ease.InCubic);
    }
    public override void Hide()
    {
        // base.Hide runs after the 0.5 s shrink.
        AniRoot.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InCubic).OnComplete(() => { base.Hide(); });
    }
}
