/*
 * Drives the car-assembly panel for the car at MaxCarIndex, comparing the player's count of each
 * of four parts against the config requirement. Set is the redraw point called after each state
 * change. It resets allmaxnub, lets each BodyItem.SetShow add its met part to that count, and then
 * picks one of three layouts from the count and the assembly timer. ClickCom spends the parts,
 * then either starts a timer or grants the car at once, and converts the surplus parts into coins.
 * A running timer is redrawn through UpdateTime and can be ended early by a rewarded video.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UiCompound : ItemBase
{
    private static UiCompound self;
    private Transform AniRoot;

    public static string UiName = "UI/UiCompound";

    /// <summary>
    /// One part slot. LockRoot holds the NotBg and NotGet overlays, which show while the part is
    /// short.
    /// </summary>
    public class BodyItem  : ItemBase
    {
        public Image BodyImg;
        public GameObject GetBg;
        public GameObject[] LockRoot = new GameObject[2];
        public Text Lb_Nub;

        public BodyItem (Transform ts)
        {
            InitTrans(ts);
            LockRoot[0] = ts.Find("NotBg").gameObject;
            LockRoot[1] = ts.Find("NotGet").gameObject;

            BodyImg = ts.Find("Image").GetComponent<Image>();
            GetBg = ts.Find("GetBg").gameObject;
            Lb_Nub = ts.Find("Text").GetComponent<Text>();
        }

        /// <summary>
        /// A met requirement loads this car's part art and adds one to the outer singleton's
        /// allmaxnub, so this must run only after Self has been assigned. For bodyindex 1 and carid
        /// 5, the sprite path is CarBody/Body1Bg_5. The label reads have/need, such as 3/5, shown
        /// white when met and red when short.
        /// </summary>
        public void SetShow(int curcarindex, int neednub, int havenub , int bodyindex)
        {
            if (havenub >= neednub)
            {
                LockRoot[0].SetActive(false);
                LockRoot[1].SetActive(false);

                int carid = ConfigManager.ClientCarConfig[curcarindex].carid;
                BodyImg.sprite = Resources.Load<Sprite>("CarBody/Body" + bodyindex + "Bg_" + carid);
                BodyImg.gameObject.SetActive(true);
                GetBg.gameObject.SetActive(true);

                Lb_Nub.color = new Color(1, 1, 1);
                UiCompound.self.allmaxnub++;
            }
            else
            {
                LockRoot[0].SetActive(true);
                LockRoot[1].SetActive(true);
                BodyImg.gameObject.SetActive(false);
                GetBg.gameObject.SetActive(false);
                Lb_Nub.color = new Color(0.89f, 0.14f, 0.14f);
            }
            this.Lb_Nub.text = havenub + "/" + neednub;
        }
    }
    BodyItem[] BodyList = new BodyItem[4];
    private Text Lb_Coin;
    private Text Lb_ContBuy;
    private Text Lb_Time;
    private Button Bt_Time;
    private Button Bt_Comd;
    private Button NotComd;
    private Button Bt_Close;
    private Image Body;
    private Transform[] Root = new Transform[2];
    private Text Lb_Head;
    private GameObject[] GetImage = new GameObject[4];
    private Text Lb_Speed;
    /// <summary>
    /// Holds the number of slots met in the latest Set, from 0 to 4.
    /// </summary>
    private int allmaxnub;
    public UiCompound(Transform ts)
    {
        InitTrans(ts);
        AniRoot = ts.Find("Root");
        // Slots Item0 to Item3 map in order to the mod, enj, tire and pai requirements used in
        // Set.
        for (int i = 0; i < BodyList.Length; i++)
        {
            BodyList[i] = new BodyItem(AniRoot.Find("Item" + i));
        }
        Root[0] = AniRoot.Find("RootNotGet");
        Root[1] = AniRoot.Find("RootGet");
        Lb_Head = AniRoot.Find("Lb_Head").GetComponent<Text>();
        for (int i = 0; i < GetImage.Length; i++)
        {
            GetImage[i] = AniRoot.Find("RootNotGet/BodyGet" + i).gameObject;
        }
        Bt_Time = AniRoot.Find("RootGet/Bt_Time").GetComponent<Button>();
        Lb_Time = Bt_Time.transform.Find("Lb_Nub").GetComponent<Text>();

        NotComd = AniRoot.Find("RootGet/Bt_NotCom").GetComponent<Button>();
        Bt_Comd = AniRoot.Find("RootGet/Bt_Com").GetComponent<Button>();
        Body = AniRoot.Find("Body").GetComponent<Image>();
        Lb_ContBuy = NotComd.transform.Find("Lb_Nub").GetComponent<Text>();
        Lb_Coin = Bt_Comd.transform.Find("Lb_Nub").GetComponent<Text>();

        Bt_Close = AniRoot.Find("Bt_Close").GetComponent<Button>();
        Bt_Comd.onClick.AddListener(ClickCom);
        Bt_Close.onClick.AddListener(ClickClose);
        Lb_Speed = AniRoot.Find("RootNotGet/Lb_Speed").GetComponent<Text>();
        Bt_Time.onClick.AddListener(ClickMvGet);
        // Subscribed once here, so UpdateTime runs whenever GameManager raises this event, even
        // while the panel is hidden.
        GameManager.Self.UpdateComdCarTime += UpdateTime;
        // The base Hide hides the panel at once, skipping the override's tween and its UiGameBegin
        // refresh.
        base.Hide();
    }

    private void ClickMvGet()
    {
        // On success, the timer is cleared and the car is granted directly: UiGetCar shows the
        // current index, MaxCarIndex advances, and the panel redraws for the next car. On failure,
        // a tip appears and the close button is made visible.
        SdkManager.Self.PlayVideoAd((bool state) => {
            if (state)
            {
                ConfigManager.CurPlayerConfig.addcartime = 0;
                UiGetCar.Self.SetShow(ConfigManager.CurPlayerConfig.MaxCarIndex);
                ConfigManager.CurPlayerConfig.MaxCarIndex += 1;
                Set();

            }
            else
            {
                UiTip.Self.SetShow("广告播放失败");
                Bt_Close.gameObject.SetActive(true);
            }
        });
        
    }

    public void UpdateTime()
    {
        int curtime = ConfigManager.CurPlayerConfig.addcartime;
        string tstr = string.Empty;
        // Formats the seconds as h:mm:ss and drops the hour part when it is zero. For 3725 s the
        // steps give 1:, then 125 / 60 = 2 gives 02:, then 5 gives 05, so the label reads 1:02:05;
        // 45 s reads 00:45.
        int part = curtime / 3600;
        if (part > 0)
        {
            tstr += part + ":";
        }
        part = (curtime % 3600) / 60;
        if (part > 0)
        {
            if (part.ToString().Length < 2)
            {
                tstr += "0";
            }
            tstr += part + ":";
        }
        else
        {
            tstr += "00:";
        }
        part = curtime % 60;
        if (part.ToString().Length < 2)
        {
            tstr += "0";
        }
        tstr += part + string.Empty;
        Lb_Time.text = tstr;
        // A timer reading 0 here grants the car in the same way as a successful video.
        if (ConfigManager.CurPlayerConfig.addcartime == 0)
        {
            UiGetCar.Self.SetShow(ConfigManager.CurPlayerConfig.MaxCarIndex);
            ConfigManager.CurPlayerConfig.MaxCarIndex += 1;
            Set();
        }
    }

    private void ClickClose()
    {
        Hide();
    }
    private void ClickCom()
    {
        int mod_nub = ConfigManager.ClientCarConfig[ConfigManager.CurPlayerConfig.MaxCarIndex].mod_nub;
        int enj_nub = ConfigManager.ClientCarConfig[ConfigManager.CurPlayerConfig.MaxCarIndex].enj_nub;
        int tire_nub = ConfigManager.ClientCarConfig[ConfigManager.CurPlayerConfig.MaxCarIndex].tire_nub;
        int pai_nub = ConfigManager.ClientCarConfig[ConfigManager.CurPlayerConfig.MaxCarIndex].pai_nub;

        // Subtracting the requirements leaves only the surplus, which is paid out below.
        ConfigManager.CurPlayerConfig.CurBody0 -= mod_nub;
        ConfigManager.CurPlayerConfig.CurBody1 -= enj_nub;
        ConfigManager.CurPlayerConfig.CurBody2 -= tire_nub;
        ConfigManager.CurPlayerConfig.CurBody3 -= pai_nub;

        ConfigManager.UpdateCoin(ConfigManager.ClientCarConfig[ConfigManager.CurPlayerConfig.MaxCarIndex].com_price, false);
        // When isneedplaymv is set, assembly waits on a timer of time_price seconds, which Set
        // shows through Bt_Time. Otherwise the car is granted now and MaxCarIndex advances.
        if (SdkManager.Self.isneedplaymv)
        {
            ConfigManager.CurPlayerConfig.addcartime = ConfigManager.ClientCarConfig[ConfigManager.CurPlayerConfig.MaxCarIndex].time_price;
        }
        else
        {
            ConfigManager.CurPlayerConfig.addcartime = 0;
            UiGetCar.Self.SetShow(ConfigManager.CurPlayerConfig.MaxCarIndex);
            ConfigManager.CurPlayerConfig.MaxCarIndex += 1;
            Set();
        }


        // Each surplus part pays CaseIndex times a per-slot rate of 4, 4, 2 or 3, and counts of
        // zero or less pay nothing. With CaseIndex 2, a surplus of 3 in slot 0 and 1 in slot 2
        // pays 3*2*4 + 1*2*2 = 28.
        int getcoinnub = 0 ;
        if (ConfigManager.CurPlayerConfig.CurBody0 > 0)
        {
            getcoinnub += ConfigManager.CurPlayerConfig.CurBody0 * ConfigManager.CurPlayerConfig.CaseIndex * 4;
        }
        if (ConfigManager.CurPlayerConfig.CurBody1 > 0)
        {
            getcoinnub += ConfigManager.CurPlayerConfig.CurBody1 * ConfigManager.CurPlayerConfig.CaseIndex * 4;
        }
        if (ConfigManager.CurPlayerConfig.CurBody2 > 0)
        {
            getcoinnub += ConfigManager.CurPlayerConfig.CurBody2 * ConfigManager.CurPlayerConfig.CaseIndex * 2;
        }
        if (ConfigManager.CurPlayerConfig.CurBody3 > 0)
        {
            getcoinnub += ConfigManager.CurPlayerConfig.CurBody3 * ConfigManager.CurPlayerConfig.CaseIndex * 3;
        }  

        ConfigManager.UpdateCoin(getcoinnub, true);
        if(getcoinnub > 0)
        {
            // The burst runs only for a positive payout, flying from the assemble button to
            // UiGameBegin's coin root.
            UiCoinAni.Self.ShowCoinAni(Bt_Comd.transform.position, UiGameBegin.Self.coinroot.position, getcoinnub);
        }
        // Counts are cleared after the payout, so surplus never carries over to the next car.
        ConfigManager.CurPlayerConfig.CurBody0 = 0;
        ConfigManager.CurPlayerConfig.CurBody1 = 0;
        ConfigManager.CurPlayerConfig.CurBody2 = 0;
        ConfigManager.CurPlayerConfig.CurBody3 = 0;
        Set();
    }
    public void SetShow()
    {
        // Indexes above 26 show a tip and return without opening the panel or calling Set.
        if(ConfigManager.CurPlayerConfig.MaxCarIndex > 26)
        {
            UiTip.Self.SetShow("所有车辆已合成,你真棒!");
            return;
        }
        Show();
        Set();
    }
    public void Set()
    {
        Lb_Head.text = ConfigManager.ClientCarConfig[ConfigManager.CurPlayerConfig.MaxCarIndex].name;
        allmaxnub = 0;
        int mod_nub = ConfigManager.ClientCarConfig[ConfigManager.CurPlayerConfig.MaxCarIndex].mod_nub;
        int enj_nub = ConfigManager.ClientCarConfig[ConfigManager.CurPlayerConfig.MaxCarIndex].enj_nub;
        int tire_nub = ConfigManager.ClientCarConfig[ConfigManager.CurPlayerConfig.MaxCarIndex].tire_nub;
        int pai_nub = ConfigManager.ClientCarConfig[ConfigManager.CurPlayerConfig.MaxCarIndex].pai_nub;

        BodyList[0].SetShow(ConfigManager.CurPlayerConfig.MaxCarIndex, mod_nub, ConfigManager.CurPlayerConfig.CurBody0, 0);
        BodyList[1].SetShow(ConfigManager.CurPlayerConfig.MaxCarIndex, enj_nub, ConfigManager.CurPlayerConfig.CurBody1, 1);
        BodyList[2].SetShow(ConfigManager.CurPlayerConfig.MaxCarIndex, tire_nub, ConfigManager.CurPlayerConfig.CurBody2, 2);
        BodyList[3].SetShow(ConfigManager.CurPlayerConfig.MaxCarIndex, pai_nub, ConfigManager.CurPlayerConfig.CurBody3, 3);

        
        // A running timer outranks the part count and leaves only the timer button visible in
        // RootGet.
        if (ConfigManager.CurPlayerConfig.addcartime > 0)
        {
            Root[0].gameObject.SetActive(false);
            Root[1].gameObject.SetActive(true);

            NotComd.gameObject.SetActive(false);
            Bt_Comd.gameObject.SetActive(false);
            Bt_Time.gameObject.SetActive(true);
        }
        else if (allmaxnub >= BodyList.Length)
        {
            Root[0].gameObject.SetActive(false);
            Root[1].gameObject.SetActive(true);
            Lb_Coin.text = ConfigManager.ClientCarConfig[ConfigManager.CurPlayerConfig.MaxCarIndex].com_price.ToString();
            Lb_ContBuy.text = ConfigManager.ClientCarConfig[ConfigManager.CurPlayerConfig.MaxCarIndex].com_price.ToString();

            // With all four parts met, the assemble button shows only when Coin covers com_price;
            // otherwise NotComd shows the same price.
            if (ConfigManager.CurPlayerConfig.Coin >= ConfigManager.ClientCarConfig[ConfigManager.CurPlayerConfig.MaxCarIndex].com_price)
            {
                NotComd.gameObject.SetActive(false);
                Bt_Comd.gameObject.SetActive(true);
            }
            else
            {
                NotComd.gameObject.SetActive(true);
                Bt_Comd.gameObject.SetActive(false);
            }
            Bt_Time.gameObject.SetActive(false);
        }
        else
        {
            Root[0].gameObject.SetActive(true);
            Root[1].gameObject.SetActive(false);
            Lb_Speed.text = "速度:" + ConfigManager.ClientCarConfig[ConfigManager.CurPlayerConfig.MaxCarIndex].speed;

            // The first allmaxnub markers turn on in order, whichever slots are met; with two met
            // parts, GetImage 0 and 1 show.
            for (int i = 0; i < GetImage.Length; i++)
            {
                GetImage[i].SetActive(false);
            }
            for (int i = 0; i < allmaxnub; i++)
            {
                GetImage[i].SetActive(true);
            }
        }
        Body.sprite = Resources.Load<Sprite>("Car2dTex/" + ConfigManager.ClientCarConfig[ConfigManager.CurPlayerConfig.MaxCarIndex].pic );
    }

    //单例属性
    public static UiCompound Self
    {
        get
        {
            if (self == null)
            {
                GameObject Obj = BaseManage<ToolManager>.Self.LoadObj(UiName, GameManager.Self.UiRoot);
                self = new UiCompound(Obj.transform);
            }
            return self;
        }
    }
    public override void Show()
    {
        base.Show();
        // Shows a banner ad and grows AniRoot from zero to the screen scale coefficients over 0.3
        // s.
        SdkManager.Self.PlayBannerAd();
        AniRoot.localScale = Vector3.zero;
        AniRoot.DOScale(new Vector3(GameManager.Self.XBigCoefficient, GameManager.Self.YBigCoefficient, GameManager.Self.ZBigCoefficient), 0.3f).SetEase(Ease.InCubic);
    }
    public override void Hide()
    {
        // The car tip refreshes and the banner is removed at once, but the panel object is hidden
        // only after the 0.5 s shrink completes.
        UiGameBegin.Self.UpdateCarTip();
        SdkManager.Self.RemoveBannerAd();
        AniRoot.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InCubic).OnComplete(() => { base.Hide(); });
    }
}
