/*
 * Applies a box's rewards to the save. SetShow gets part indexes for the box type from
 * UiEnding.GetBoxIndex and maps each one through BodySlot and BodyNub to a CurBody field and a
 * count. It adds that count to the save and fills one of the two item rows. Self builds the panel
 * from its prefab on first use, and the constructor leaves it hidden. Show scales it in; Hide
 * refreshes UiGameBegin's car tip, then shrinks it away.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 开宝箱: draws two parts from the box's weights and adds them to the save.
/// </summary>
public class UiOpenBox : ItemBase
{
    static UiOpenBox self;
    public static string UiName = "UI/UiOpenBox";
    Transform AniRoot;
    Image[] BodyImg = new Image[2];
    Text[] Lb_Nub = new Text[2];
    Button Bt_Ok;
    // By the part index GetBoxIndex draws (mod, enj, pai1, pai2, tire1, tire2, tire3): the slot
    // (0 mod, 1 enj, 2 tire, 3 pai, as UiGameBegin.UpdateCarTip reads CurBody0..3) and how many.
    static readonly int[] BodySlot = { 0, 1, 3, 3, 2, 2, 2 };
    /// <summary>
    /// Index 6, for example, adds 3 to CurBody2 and shows "x3".
    /// </summary>
    static readonly int[] BodyNub = { 1, 1, 1, 2, 1, 2, 3 };
    public static UiOpenBox Self
    {
        get
        {
            if (self == null)
            {
                GameObject root = BaseManage<ToolManager>.Self.LoadObj(UiName, GameManager.Self.UiRoot);
                self = new UiOpenBox(root.transform);
            }

            return self;
        }
    }
    public UiOpenBox(Transform ts)
    {
        InitTrans(ts);
        AniRoot = ts.Find("Root");
        for (int i = 0; i < BodyImg.Length; i++)
        {
            BodyImg[i] = ts.Find("Root/Item" + i + "/Image").GetComponent<Image>();
            Lb_Nub[i] = ts.Find("Root/Item" + i + "/Text").GetComponent<Text>();
        }
        Bt_Ok = ts.Find("Root/Bt_Ok").GetComponent<Button>();
        Bt_Ok.onClick.AddListener(Hide);
        // base.Hide hides the panel at once, without the shrink tween or the UpdateCarTip call of
        // the override.
        base.Hide();
    }
    /// <summary>
    /// type 1 普通宝箱, 2 高级宝箱
    /// </summary>
    public void SetShow(int type)
    {
        // Rows 0 and 1 take the list in order, so it must hold at most two indexes, each from 0 to
        // 6. With only one index, row 1 keeps its last sprite and text.
        List<int> list = UiEnding.Self.GetBoxIndex(ConfigManager.BoxProbConfig[type]);
        // Icons use the car at MaxCarIndex, not the equipped one: slot 3 with carid 5 loads
        // "CarBody/Body3Bg_5".
        int carid = ConfigManager.ClientCarConfig[ConfigManager.CurPlayerConfig.MaxCarIndex].carid;
        for (int i = 0; i < list.Count; i++)
        {
            int slot = BodySlot[list[i]];
            int nub = BodyNub[list[i]];
            if (slot == 0)
            {
                ConfigManager.CurPlayerConfig.CurBody0 += nub;
            }
            else if (slot == 1)
            {
                ConfigManager.CurPlayerConfig.CurBody1 += nub;
            }
            else if (slot == 2)
            {
                ConfigManager.CurPlayerConfig.CurBody2 += nub;
            }
            else
            {
                ConfigManager.CurPlayerConfig.CurBody3 += nub;
            }
            BodyImg[i].sprite = Resources.Load<Sprite>("CarBody/Body" + slot + "Bg_" + carid);
            Lb_Nub[i].text = "x" + nub;
        }
        Show();
    }
    public override void Show()
    {
        base.Show();
        AniRoot.localScale = Vector3.zero;
        AniRoot.DOScale(new Vector3(GameManager.Self.XBigCoefficient, GameManager.Self.YBigCoefficient, GameManager.Self.ZBigCoefficient), 0.3f).SetEase(Ease.InCubic);
    }
    public override void Hide()
    {
        UiGameBegin.Self.UpdateCarTip();
        // base.Hide runs only once the 0.5 s shrink completes.
        AniRoot.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InCubic).OnComplete(() => { base.Hide(); });
    }
}
