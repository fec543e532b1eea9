/*
 * Loading screen that cycles four sprites, Fireworks/load0 to load3, while it is shown, and runs
 * an optional callback when it is hidden. SetShow stores the callback and starts the animation on
 * GameManager, and Hide consumes the callback once.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class UiLoading : ItemBase
{
    static UiLoading self;
    public static string UiName = "UI/UiLoading";
    System.Action onHide;
    Image AniImg;
    Sprite[] img =new Sprite[4];
    public static UiLoading Self
    //参数的设置
    {
        get
        {
            if (self == null)
            {
                GameObject root = BaseManage<ToolManager>.Self.LoadObj(UiName, GameManager.Self.UiRoot);
                self = new UiLoading(root.transform);
            }

            return self;
        }
    }
    public UiLoading(Transform ts)
    {
        InitTrans(ts);
        AniImg = ts.Find("Img").GetComponent<Image>();
     for(int i=0;i<img.Length;i++)
        {
            img[i] =Resources.Load<Sprite>("Fireworks/load"+i);
        }
    }
    public void SetShow(System.Action action = null)
    {
        Show();
        onHide = null;
        onHide = action;
        GameManager.Self.StartCoroutine(Ani());
    }
    IEnumerator  Ani()
    {
        // Father.activeSelf is checked only between outer passes. Each pass is 5 × 4 frames at
        // 0.15 s, 3 s in total, so the loop can keep running up to that long after Hide.
        while(Father.activeSelf)
        {
            for(int i=0;i<5;i++)
            {
                for(int k=0;k<img.Length;k++)
                {
                    AniImg.sprite = img[k];
                    yield return new WaitForSeconds(0.15f);
                }


            }
           
        }
    }
    public override void Show()
    {
        base.Show();
        transform.localScale = new Vector3(GameManager.Self.XBigCoefficient, GameManager.Self.YBigCoefficient, GameManager.Self.ZBigCoefficient);
    }
    public override void Hide()
    {
      // The callback is cleared after it runs, so a second Hide does not run it again.
      if(onHide!=null)
         onHide();
        onHide = null;
        base.Hide();
    }
}
