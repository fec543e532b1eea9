/*
 * Car selection screen built once from the UI/UiChangeCar prefab. The constructor fills one row
 * per entry in ConfigManager.ClientCarConfig, hooks the close and equip buttons and adds a
 * ScrollRectCenter to the scroll view. SetShow opens the screen, recenters the list, selects the
 * player's current car and retints every row by unlock state. SetIndexCarId shows the name and
 * speed of the chosen car and which of the equip, equipped or unlock buttons applies. Show and
 * Hide also add and remove the banner ad.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// 选择车辆界面
/// </summary>
public class UiChangeCar : ItemBase
{
    private static UiChangeCar self;
    public static string UiName = "UI/UiChangeCar";
    private ScrollRectCenter center;

    public GameObject CloneObj;
    private List<CarItem> CarList = new List<CarItem>();

    //返回按钮
    public Button Bt_Close;
    //装备按钮
    public Button Bt_Zhuangbei;
    //解锁
    public Button Bt_UnLock;
    //已经装备
    public Button Bt_HaveZhuangbei;
    private Text LbName;
    private Text LbSpeed;
    /// <summary>
    /// Stays -1 until SetIndexCarId runs; ChangeCenterCar adds 1 to it to get a car id.
    /// </summary>
    private int CenterIndex = -1;
    private Transform AniRoot;
    private Transform BgImage;
    public UiChangeCar(Transform ts)
    {
        InitTrans(ts);
        BgImage = ts.Find("Bg");
        AniRoot = transform.Find("Root");
        Bt_Close = AniRoot.Find("Bt_Close").GetComponent<Button>();
        CloneObj = AniRoot.Find("ScrollView/Viewport/Content/Item").gameObject;
        Bt_Zhuangbei = AniRoot.Find("Bt_Zhuangbei").GetComponent<Button>();
        Bt_UnLock = AniRoot.Find("Bt_UnLock").GetComponent<Button>();
        Bt_HaveZhuangbei = AniRoot.Find("Bt_HaveZhuangbei").GetComponent<Button>();
        LbName = AniRoot.Find("Lb_0").GetComponent<Text>();
        LbSpeed = AniRoot.Find("Lb_1").GetComponent<Text>();

        // The first config reuses the template row itself; each later one gets a clone under the
        // same parent, in the order the config enumerates.
        int i = 0;
        foreach (KeyValuePair<int, CarItemConfig> item in ConfigManager.ClientCarConfig)
        {
            if (i == 0)
            {
                CarItem carItem = new CarItem(CloneObj.transform);
                carItem.SetShow(item.Value);
                CarList.Add(carItem);
            }
            else
            {
                GameObject clone = GameObject.Instantiate(CloneObj);
                clone.transform.SetParent(CloneObj.transform.parent);
                CarItem carItem = new CarItem(clone.transform);
                carItem.SetShow(item.Value);
                CarList.Add(carItem);
            }
            // Rows are named 0, 1, 2 and so on, so a row's name is its index in CarList.
            CarList[i].Father.name = i.ToString();
            i++;
        }
        Bt_Close.onClick.AddListener(ClickClose);
        Bt_Zhuangbei.onClick.AddListener(ChangeCenterCar);
        center = AniRoot.Find("ScrollView").gameObject.AddComponent<ScrollRectCenter>();
        center.MoveToCenterSpeed = 40;
    }
    public static UiChangeCar Self
    {
        get
        {
            if (self == null)
            {
                GameObject root = BaseManage<ToolManager>.Self.LoadObj(UiName, GameManager.Self.UiRoot);
                self = new UiChangeCar(root.transform);
            }
            return self;
        }
    }

    /// <summary>
    /// 记录中心处的车置
    /// </summary>
    private void ChangeCenterCar()
    {
        SoundHelper.Self.PlaySound("newcar2", 2);
        Debug.Log(CenterIndex + 1);
        // The id is taken as index + 1, e.g. centered index 2 equips car 3; InitProperty runs only
        // when the car actually changes.
        int id = CenterIndex + 1;
        if (ConfigManager.CurPlayerConfig.CarIndex != id)
        {
            ConfigManager.CurPlayerConfig.CarIndex = id;
            PeopleController.Self.InitProperty();
        }
        Bt_Zhuangbei.gameObject.SetActive(false);
        Bt_HaveZhuangbei.gameObject.SetActive(true);
    }
    public void ClickClose()
    {
        UiGameBegin.Self.SetShow();
        SoundHelper.Self.PlaySound("buttonx", 2);
        Hide();
    }

    /// <summary>
    /// 设置页面显示
    /// </summary>
    public void SetShow()
    {
        Show();
        center.InitSkinScrollRectCenter();
        // CarIndex is turned back into a list index, e.g. car 1 selects row 0.
        SetIndexCarId(ConfigManager.CurPlayerConfig.CarIndex - 1);
        for (int i = 0; i < CarList.Count; i++)
        {
            CarList[i].Refresh();
        }
    }
    public override void Show()
    {
        base.Show();
        //播放banner广告
        SdkManager.Self.PlayBannerAd();
        AniRoot.localScale = Vector3.zero;
        // The background jumps to full size at once while the content root grows from zero over
        // 0.3 s.
        BgImage.localScale = new Vector3(GameManager.Self.XBigCoefficient, GameManager.Self.YBigCoefficient, GameManager.Self.ZBigCoefficient);
        AniRoot.DOScale(new Vector3(GameManager.Self.XBigCoefficient, GameManager.Self.YBigCoefficient, GameManager.Self.ZBigCoefficient), 0.3f).SetEase(Ease.InCubic);
    }
    public override void Hide()
    {
        //移除banner广告
        SdkManager.Self.RemoveBannerAd();
        // The banner is removed at once, but the object is deactivated only after the 0.5 s shrink
        // finishes.
        AniRoot.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InCubic).OnComplete(() =>
        {
            base.Hide();
        });
    }

    /// <summary>
    /// 设置车辆ID对应的信息和底部button现实 车辆 下标index（SkillConfig.json skill的填写）
    /// </summary>
    /// <param name="index"></param>
    public void SetIndexCarId(int index)
    {
        CenterIndex = index;
        // The row's config id picks the buttons: equal to CarIndex means equipped, below
        // MaxCarIndex means it can be equipped, and otherwise it is locked and the lockcar sound
        // plays.
        int id = CarList[index].Config.id;
        if (ConfigManager.CurPlayerConfig.CarIndex == id)
        {
            Bt_HaveZhuangbei.gameObject.SetActive(true);
            Bt_UnLock.gameObject.SetActive(false);
            Bt_Zhuangbei.gameObject.SetActive(false);
        }
        else if (ConfigManager.CurPlayerConfig.MaxCarIndex > id)
        {
            // MaxCarIndex is an exclusive bound: with MaxCarIndex 3, cars 1 and 2 are unlocked and
            // car 3 is locked.
            Bt_HaveZhuangbei.gameObject.SetActive(false);
            Bt_UnLock.gameObject.SetActive(false);
            Bt_Zhuangbei.gameObject.SetActive(true);
        }
        else
        {
            SoundHelper.Self.PlaySound("lockcar", 2);
            Bt_HaveZhuangbei.gameObject.SetActive(false);
            Bt_UnLock.gameObject.SetActive(true);
            Bt_Zhuangbei.gameObject.SetActive(false);
        }
        LbName.text = ConfigManager.ClientCarConfig[id].name;
        // A speed of exactly 1 shows fixed text; any other value is shown as a number after the
        // word for speed.
        if (ConfigManager.ClientCarConfig[id].speed == 1)
        {
            LbSpeed.text = "速度极高";
        }
        else
        {
            LbSpeed.text = "速度" + ConfigManager.ClientCarConfig[id].speed;
        }
    }

    /// <summary>
    /// Wraps one row: SetShow stores the config, loads the sprite named by pic from
    /// Resources/Car2dTex and shows the row, while Refresh redoes only the tint.
    /// </summary>
    public class CarItem : ItemBase
    {
        public CarItemConfig Config;
        Image Image;
        public CarItem(Transform ts)
        {
            InitTrans(ts);
            Image = ts.Find("SpCar").GetComponent<Image>();
        }

        public void Refresh()
        {
            if (ConfigManager.CurPlayerConfig.MaxCarIndex > Config.id)
            {
                Image.color = new Color(1, 1, 1);
            }
            else
            {
                // Locked cars are dimmed to about one third grey, using the same MaxCarIndex test
                // as the screen's buttons.
                Image.color = new Color(0.337f, 0.337f, 0.337f);
            }
        }
        public void SetShow(CarItemConfig config)
        {
            Config = config;
            Image.sprite = Resources.Load<Sprite>("Car2dTex/" + config.pic);
            Show();
            if (ConfigManager.CurPlayerConfig.MaxCarIndex > Config.id)
            {
                Image.color = new Color(1, 1, 1);
            }
            else
            {
                Image.color = new Color(0.337f, 0.337f, 0.337f);
            }
        }
    }
}
