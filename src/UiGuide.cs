/*
 * Guide popup that opens with a scale tween and enables its Next button only after 2 s. Pressing
 * Next opens UiGame, plays the start sound, saves "Guide" as 1 in PlayerPrefs and shrinks the
 * popup away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class UiGuide : ItemBase
{
    static UiGuide self;
    Transform AniRoot;
    Button Bt_Next;
    public static string UiName = "UI/UiGuide";
    public static UiGuide Self
    //参数的设置
    {
        get
        {
            if (self == null)
            {
                GameObject root = BaseManage<ToolManager>.Self.LoadObj(UiName, GameManager.Self.UiRoot);
                self = new UiGuide(root.transform);
            }

            return self;
        }
    }
    public UiGuide(Transform ts)
    {
        InitTrans(ts);
        AniRoot = ts.Find("Root");
        Bt_Next = ts.Find("Root/Bt_Ok").GetComponent<Button>();
        Bt_Next.onClick.AddListener(ClickNext);
        // Calls base.Hide directly, so the popup starts hidden without the shrink tween of the
        // override.
        base.Hide();
    }
    void ClickNext()
    {
        UiGame.Self.SetShow();
        SoundHelper.Self.PlaySound("start", 2);
        PlayerPrefs.SetInt("Guide",1);
        Hide();
    }
    public void SetShow()
    {
        Bt_Next.gameObject.SetActive(false);
        // The 2 s wait runs on AutoIE and re-enables the Next button once it ends.
        AutoIE.Self.StartCoroutine(WaitAndShowBt());
        Show();
    }
    IEnumerator WaitAndShowBt()
    {
        yield return new WaitForSeconds(2);
        Bt_Next.gameObject.SetActive(true);
    }
    public override void Show()
    {
        base.Show();
        AniRoot.localScale = Vector3.zero;
        AniRoot.DOScale(new Vector3(GameManager.Self.XBigCoefficient, GameManager.Self.YBigCoefficient, GameManager.Self.ZBigCoefficient), 0.3f).SetEase(Ease.InCubic);
    }

    public override void Hide()
    {
        // base.Hide runs only after the 0.5 s shrink finishes.
        AniRoot.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InCubic).OnComplete(()=> { base.Hide(); });
    }
}
