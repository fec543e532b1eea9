/*
 * Shows a reward popup for a car: SetShow makes the given car current, fills in its picture and
 * name, then plays a grow-in tween and a one-shot fireworks animation. The firework sprites are
 * loaded once into FireList in the constructor. Hide shrinks the popup before the base hide runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UiGetCar : ItemBase
{
    static UiGetCar self;
    Button Bt_Ok;
    Text Lb_Name;
    Image CarImg;
    Transform AniRoot;
   
    public static string UiName = "UI/UiGetCar";
    /// <summary>
    /// Twelve frames, loaded from Fireworks/fireworks0 to fireworks11.
    /// </summary>
    Sprite[] FireList = new Sprite[12];
    Image[] FireImg = new Image[2];
    public static UiGetCar Self
                       //参数的设置
    {
        get
        {
            if (self == null)
            {
                GameObject root = BaseManage<ToolManager>.Self.LoadObj(UiName, GameManager.Self.UiRoot);
                self = new UiGetCar(root.transform);
            }

            return self;
        }
    }
    public UiGetCar(Transform ts)
    {
        InitTrans(ts);
        AniRoot= ts.Find("Root");
        Bt_Ok = AniRoot.Find("Bt_Ok").GetComponent<Button>();    
        Lb_Name= AniRoot.Find("Lb_Name").GetComponent<Text>();    
        CarImg= AniRoot.Find("CarSp").GetComponent<Image>();     
        Bt_Ok.onClick.AddListener(ClickOk);
        for (int i=0;i< FireList.Length;i++)
        {
            FireList[i]= Resources.Load<Sprite>("Fireworks/fireworks"+i);
        }
        FireImg[0] = AniRoot.Find("Fire0").GetComponent<Image>();
        FireImg[1] = AniRoot.Find("Fire1").GetComponent<Image>();
    }
    void ClickOk()
    {
        Hide();
    }
    public void SetShow(int CarIndex)
    {
        // Only a change of car writes the config and calls PeopleController.InitProperty; showing
        // the current car again skips both.
        if (ConfigManager.CurPlayerConfig.CarIndex!= CarIndex)
        {
            ConfigManager.CurPlayerConfig.CarIndex = CarIndex;         
            PeopleController.Self.InitProperty();
        }
        CarImg.sprite = Resources.Load<Sprite>("Car2dTex/" + ConfigManager.ClientCarConfig[CarIndex].pic);
        // A speed of exactly 1 is shown as a text label instead of the number.
        if(ConfigManager.ClientCarConfig[CarIndex].speed!=1)
            Lb_Name.text = ConfigManager.ClientCarConfig[CarIndex].name+"   "+ ConfigManager.ClientCarConfig[CarIndex].speed;
        else
            Lb_Name.text = ConfigManager.ClientCarConfig[CarIndex].name+ "   极高";
        Show();
        UiGameBegin.Self.SetCar();
        FireImg[0].gameObject.SetActive(false);
        FireImg[1].gameObject.SetActive(false);
        GameManager.Self.StartCoroutine(FireAni());
    }
    /// <summary>
    /// Twelve frames at 0.1 s each give about 1.2 s of fireworks, after which both images are
    /// hidden again.
    /// </summary>
    IEnumerator FireAni()
    {
        FireImg[0].gameObject.SetActive(true);
        FireImg[1].gameObject.SetActive(true);
      for(int i=0;i<FireList.Length;i++)
        {
            FireImg[0].sprite = FireList[i];
            FireImg[1].sprite = FireList[i];
            yield return new WaitForSeconds(0.1f);
        }
        FireImg[0].gameObject.SetActive(false);
        FireImg[1].gameObject.SetActive(false);
    }
    public override void Show()
    {
        base.Show();
        SoundHelper.Self.PlaySound("newcar", 2);
        // Starts from zero scale and grows to GameManager's coefficients in 0.3 s.
        AniRoot.localScale = Vector3.zero;
        AniRoot.DOScale(new Vector3(GameManager.Self.XBigCoefficient, GameManager.Self.YBigCoefficient, GameManager.Self.ZBigCoefficient),0.3f).SetEase(Ease.InCubic);
    }

    public override void Hide()
    {
        SoundHelper.Self.PlaySound("newcar2", 2);
        // base.Hide runs in OnComplete, so the popup stays active during the 0.5 s shrink.
        AniRoot.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InCubic).OnComplete(()=>{ base.Hide(); });
    }
}
