/*
 * Lazily builds one view from the UI/UiBoxAni prefab under GameManager's UI root and animates one
 * of two child boxes. The box grows from zero to 0.7 scale in 0.3 s at the start point, then moves
 * to the end point in 0.5 s and hides. Type 1 uses Box0 and any other type uses Box1. The view
 * root stays shown after the box hides.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 箱子奖励动画页面
/// </summary>
public class UiBoxAni : ItemBase
{
    public static string UiName = "UI/UiBoxAni";
    private static UiBoxAni self;
    /// <summary>
    /// The constructor finds Box0 and Box1 by name; if either is missing the slot stays null and
    /// SetShow throws.
    /// </summary>
    private Transform[] BoxImg = new Transform[2];
    public UiBoxAni(Transform ts)
    {
        InitTrans(ts);
        BoxImg[0] = ts.Find("Box0");
        BoxImg[1] = ts.Find("Box1");
    }
    public static UiBoxAni Self
    {
        get
        {
            // The prefab is loaded only on the first access, so GameManager.Self must exist by
            // then.
            if (self == null)
            {
                GameObject root = BaseManage<ToolManager>.Self.LoadObj(UiName, GameManager.Self.UiRoot);
                self = new UiBoxAni(root.transform);
            }
            return self;
        }
    }
    /// <summary>
    /// 设置积分的动画设置mesh显示
    /// </summary>
    /// <param name="beginpos">开始坐标</param>
    /// <param name="endpos">结束坐标</param>
    public void SetShow(int type, Vector3 beginpos, Vector3 endpos)
    {
        // Both boxes are hidden first so only one animates at a time; an unfinished run is
        // stopped so its completion cannot hide the new one.
        BoxImg[0].DOKill();
        BoxImg[1].DOKill();
        BoxImg[0].gameObject.SetActive(false);
        BoxImg[1].gameObject.SetActive(false);
        if (type == 1)
        {
            BoxImg[0].gameObject.SetActive(true);
            BoxImg[0].transform.position = beginpos;
            // Starting at zero scale makes the box grow from nothing; a full run takes 0.8 s.
            BoxImg[0].localScale = Vector3.zero;
            BoxImg[0].DOScale(new Vector3(0.7f, 0.7f, 0.7f), 0.3f).OnComplete(() =>
            {
                BoxImg[0].DOMove(endpos, 0.5f).OnComplete(() =>
                {
                    BoxImg[0].gameObject.SetActive(false);
                });
            });
        }
        else
        {
            BoxImg[1].gameObject.SetActive(true);
            BoxImg[1].transform.position = beginpos;
            BoxImg[1].localScale = Vector3.zero;
            BoxImg[1].DOScale(new Vector3(0.7f, 0.7f, 0.7f), 0.3f).OnComplete(() =>
            {
                BoxImg[1].DOMove(endpos, 0.5f).OnComplete(() =>
                {
                    BoxImg[1].gameObject.SetActive(false);
                });
            });
        }

        Show();
    }

    public override void Show()
    {
        base.Show();
    }
    public override void Hide()
    {
        base.Hide();
    }
}
