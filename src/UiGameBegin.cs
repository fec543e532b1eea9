/*
 * Drives the main menu shown before a level starts: a lazily built singleton wraps the loaded
 * prefab, wires its buttons to other screens, and copies player data from
 * ConfigManager.CurPlayerConfig into labels. GameManager events push coin, box count and fly box
 * updates into the screen once it exists, and SetShow refreshes every label and the sound toggle
 * each time the menu opens. Holding the left or right car arrow starts a per-frame rotation
 * coroutine. The start button hands off to the loading screen and an asynchronous level load, then
 * hides the menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class UiGameBegin:ItemBase
{
    /// <summary>
    /// Backing field for Self; it stays null until the first access builds the screen.
    /// </summary>
    static UiGameBegin self;
    Button Bt_Begin;
    Button Bt_ChangeCar;
    Text Lb_Coin;
    public Transform coinroot;
    Button Bt_OpenSound;
    Button Bt_CloseSound;
    Button Bt_Com;
    EventTrigger BtRightCarModel;
    EventTrigger BtLeftCarModel;
    GameObject ComdTip;
    public Button Bt_GeneralBox;//普通宝箱
    public Button Bt_GoodBox;//高级宝箱
    Text Lb_GeneralBoxNub;
   Text Lb_GoodBoxNub;
    Button Bt_Qiandao;
    public static string UiName = "UI/UiGameBegin";
    Text Lb_Case;
    public Button Bt_FlyBox;
    Image FireAni;
    Image ComCar;
    Text TipText;
    Text Lb_Speed;
    public static UiGameBegin Self//参数的设置
    {
        get
        {
            // The prefab is loaded under GameManager.Self.UiRoot only on first access; later calls
            // return the same instance, so the constructor's listeners and event subscriptions are
            // attached once.
            if (self == null)
            {
                GameObject root = BaseManage<ToolManager>.Self.LoadObj(UiName, GameManager.Self.UiRoot);
                self = new UiGameBegin(root.transform);
            }

            return self;
        }
    }
    public UiGameBegin(Transform ts)
    {
        //数值设置
        InitTrans(ts);
        coinroot = transform.Find("Coin_Root/Coin");
        Bt_Qiandao = transform.Find("Bt_Qiandao").GetComponent<Button>();
        Bt_Qiandao.onClick.AddListener(ClickSign);
      
        Bt_Begin = ts.Find("Bt_Begin").GetComponent<Button>();
        Bt_ChangeCar = ts.Find("Bt_Change").GetComponent<Button>();
        Bt_Begin.onClick.AddListener(BeginClick);
        Bt_ChangeCar.onClick.AddListener(Bt_ClickChangeCar);
        Bt_OpenSound = transform.Find("Bt_OpenSound").GetComponent<Button>();
        Bt_CloseSound = transform.Find("Bt_CloseSound").GetComponent<Button>();
        Bt_OpenSound.onClick.AddListener(ClickOpenSound);
        Bt_CloseSound.onClick.AddListener(ClickCloseSound);
        Lb_Coin = transform.Find("Coin_Root/Text").GetComponent<Text>();
        Bt_Com = transform.Find("Bt_Com").GetComponent<Button>();
        ComCar = Bt_Com.transform.Find("Car").GetComponent<Image>();
        TipText = transform.Find("Bt_Com/Tip/Text").GetComponent<Text>();
        Lb_Speed = transform.Find("Lb_Speed").GetComponent<Text>();
        Bt_Com.onClick.AddListener(ClickCom);
        
        ComdTip = transform.Find("Bt_Com/Tip").gameObject;
        BtRightCarModel = transform.Find("Bt_RightCar").GetComponent<EventTrigger>();
        Lb_Case = transform.Find("Bg_Case/Lb_Case").GetComponent<Text>();
        BtLeftCarModel = transform.Find("Bt_LeftCar").GetComponent<EventTrigger>();
        Bt_GeneralBox = transform.Find("Bt_Box1").GetComponent<Button>();
        Bt_GoodBox = transform.Find("Bt_Box2").GetComponent<Button>();
        Lb_GeneralBoxNub = Bt_GeneralBox.transform.Find("Tip1").GetComponent<Text>();
        Lb_GoodBoxNub = Bt_GoodBox.transform.Find("Tip1").GetComponent<Text>();
        Bt_GoodBox.onClick.AddListener(ClickGoodBox);
        Bt_GeneralBox.onClick.AddListener(ClickGeneralBox);

        Bt_FlyBox= transform.Find("FlyBox").GetComponent<Button>();
        Bt_FlyBox.onClick.AddListener(ClickFlyBox);
        transform.Find("Bt_TurnTable").GetComponent<Button>().onClick.AddListener(ClickTurnTable);
      
        // The car arrows use EventTrigger on PointerDown rather than Button.onClick, so rotation
        // starts as soon as the press begins instead of on release.
        EventTrigger.Entry BtRightCarEntry = new EventTrigger.Entry();  //声明一个Entry对象
        BtRightCarEntry.eventID = EventTriggerType.PointerDown;  //指定事件类型


        BtRightCarEntry.callback = new EventTrigger.TriggerEvent();
        BtRightCarEntry.callback.AddListener(ClickRightCar);  //指定PointerDown类型（按下）的响应函数
        BtRightCarModel.triggers.Add(BtRightCarEntry);  //把Entry事件添加到当前物体上
        FireAni = Bt_FlyBox.transform.Find("Fire").GetComponent<Image>();
        EventTrigger.Entry BtLeftCarEntry = new EventTrigger.Entry();  //声明一个Entry对象
        BtLeftCarEntry.eventID = EventTriggerType.PointerDown;  //指定事件类型
        BtLeftCarEntry.callback = new EventTrigger.TriggerEvent();
        BtLeftCarEntry.callback.AddListener(ClickLeftCar);  //指定PointerDown类型（按下）的响应函数
        BtLeftCarModel.triggers.Add(BtLeftCarEntry);  //把Entry事件添加到当前物体上



        // From here on GameManager can refresh the coin label, fly box visibility and box counts
        // without the menu being reopened.
        GameManager.Self.UpdateGold += UpdateCoin;
        GameManager.Self.UpdateFlyCarTime += FlyBoxAni;  
        GameManager.Self.UpdateBoxNub += UpdateBoxNub;
        // Path: start at (-462, 603), dip to (0, 246) in 2 s, then rise to (462, 603) in 2 s.
        // SetLoops(-1, Yoyo) replays it backwards and forwards forever, so one swing there and
        // back takes 8 s.
        Sequence s= DOTween.Sequence();     //闪电箱子的动画显示
        Bt_FlyBox.transform.localPosition =new Vector3(-462, 603, 0);
        s.Append(Bt_FlyBox.transform.DOLocalMove(new Vector3(0, 246, 0), 2).SetEase(Ease.Linear));
        s.Append(Bt_FlyBox.transform.DOLocalMove(new Vector3(462, 603, 0), 2).SetEase(Ease.Linear));
        s.SetLoops(-1, LoopType.Yoyo);
        // The sprite-frame loop is hosted on SdkManager rather than on the menu itself.
        SdkManager.Self.StartCoroutine(FlyBoxFireAni());//执行开始闪电箱子动画

    }
    //按钮动画播放
    IEnumerator FlyBoxFireAni()
    {
        // Endless loop: a 0.1 s pause, then sprites FlyBoxItem0 to FlyBoxItem3 each held for 0.1
        // s, so one cycle lasts 0.5 s. Every frame reloads its sprite through Resources.Load.
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            for (int i = 0; i < 4; i++)
            {
                FireAni.sprite =Resources.Load<Sprite>("Particle/FlyBoxAni/FlyBoxItem" + i); ;
                yield return new WaitForSeconds(0.1f);
            }
        }
        
    }
    /// <summary>
    /// Handler for GameManager.UpdateBoxNub; rewrites both box counters from the player config.
    /// </summary>
    void UpdateBoxNub()
    {
        Lb_GeneralBoxNub.text = ConfigManager.CurPlayerConfig.GeneralBoxNub.ToString();
        Lb_GoodBoxNub.text = ConfigManager.CurPlayerConfig.GoodBoxNub.ToString();
    }
    void ClickFlyBox()
    {
        UiFlyBox.Self.SetShow();
    }
    /// <summary>
    /// Fly box visibility: hidden whenever SdkManager.isneedplaymv is false, otherwise shown only
    /// past level 3 with a zero FlyBoxTime. Example: CaseIndex 4 with FlyBoxTime 0 shows it;
    /// CaseIndex 3, or any non-zero FlyBoxTime, hides it. Also runs as the UpdateFlyCarTime
    /// handler.
    /// </summary>
    void FlyBoxAni()
    {
        if (!SdkManager.Self.isneedplaymv)
        {
            Bt_FlyBox.gameObject.SetActive(false);
            return;
        }
        if (ConfigManager.CurPlayerConfig.CaseIndex > 3 && ConfigManager.CurPlayerConfig.FlyBoxTime==0)
        {           
            Bt_FlyBox.gameObject.SetActive(true);
        }
        else
        {
           
            Bt_FlyBox.gameObject.SetActive(false);
        }
    }
    void ClickSign()
    {
        UiSign.Self.SetShow();
    }

    /// <summary>
    /// Handler for GameManager.UpdateGold.
    /// </summary>
    void UpdateCoin()
    {       
        Lb_Coin.text = ConfigManager.CurPlayerConfig.Coin.ToString();
    }
    //普通宝箱
    void ClickGeneralBox()
    {     
        // With no general boxes left, only a tip asking the player to go collect boxes is shown
        // and nothing is spent.
        if (ConfigManager.CurPlayerConfig.GeneralBoxNub > 0)
        {

            // The open-box screen is shown before the count changes; each opening spends one box.
            UiOpenBox.Self.SetShow(1);
            ConfigManager.AddGeneralBox(1, false);
        }          
        else
            UiTip.Self.SetShow("请去收集宝箱喔");
    }
    //高级宝箱
    void ClickGoodBox()
    {
        if (ConfigManager.CurPlayerConfig.GoodBoxNub > 0)
        {
            // Same flow as the general box, but box type 2 is passed to the open-box screen.
            UiOpenBox.Self.SetShow(2);
            ConfigManager.AddGoodBox(1, false);
        }           
        else
            UiTip.Self.SetShow("请去收集宝箱喔");
    
    }


    //合成
    void ClickCom()
    {
        UiCompound.Self.SetShow();
    }
    //转盘奖励
    void ClickTurnTable()
    {
        UiTurnTable.Self.SetShow(null);
    }


    /// <summary>
    /// Rotates the car once per frame for as long as the left mouse button stays down; yield return
    /// 1 waits one frame, and releasing the button ends the loop, even if the pointer has left the
    /// arrow by then.
    /// </summary>
    IEnumerator PressRight()
    {
        while (Input.GetMouseButton(0))
        {
            GameManager.Self.RotateCar(false);           
            yield return 1;
        }
    }
    /// <summary>
    /// Mirror of PressRight that passes true to RotateCar.
    /// </summary>
    IEnumerator PressLeft()
    {
        while (Input.GetMouseButton(0))
        {
            GameManager.Self.RotateCar(true);
            yield return 1;
        }
    }
    /// <summary>
    /// Each press starts a fresh coroutine on GameManager, and it runs until the button is
    /// released.
    /// </summary>
    public void ClickRightCar(BaseEventData arg0)
    {
        GameManager.Self.StartCoroutine(PressRight());
    }
    public void ClickLeftCar(BaseEventData arg0)
    {
        GameManager.Self.StartCoroutine(PressLeft());
    }
    //声音关闭
    void ClickCloseSound()
    {
        // Muting swaps which toggle is visible, turns off both sound channels and stores 1 under
        // "SoundSwtich". SetShow reads that key to restore the same state the next time the menu
        // opens.
        Bt_OpenSound.gameObject.SetActive(true);
        Bt_CloseSound.gameObject.SetActive(false);
        SoundHelper.Self.SetPlayerAndOtherSound(false);
        SoundHelper.Self.SetBackSound(false);
        PlayerPrefs.SetInt("SoundSwtich", 1);//声音开关
    }

    void ClickOpenSound()
    {
        // Unmuting stores 0. PlayerPrefs.GetInt also returns 0 for a key that was never saved, so
        // sound starts on by default.
        Bt_OpenSound.gameObject.SetActive(false);
        Bt_CloseSound.gameObject.SetActive(true);
        SoundHelper.Self.SetPlayerAndOtherSound(true);
        SoundHelper.Self.SetBackSound(true);
        PlayerPrefs.SetInt("SoundSwtich", 0);
    }
    void SignClick()
    {
        SoundHelper.Self.PlaySound("countdown", 2);
    }

    void ClickKongtou()
    {
        SoundHelper.Self.PlaySound("countdown", 2);
        SdkManager.Self.DotCallAndroid(3, 1, 1, 6);
    }

    public void Bt_ClickChangeCar()
    {    
        UiChangeCar.Self.SetShow();
    }
    public void BeginClick()
    {
        // Clears the coroutines already running on SoundHelper. This must happen before LoadMap is
        // started there, or the new load would be stopped along with the others.
        SoundHelper.Self.StopAllCoroutines();       
        UiLoading.Self.SetShow(null);
        SoundHelper.Self.StartCoroutine(LoadMap());
        Hide();

    }
    IEnumerator LoadMap()
    {
        // Passes the current CaseIndex to SdkManager.DotCallAndroid before the load starts.
        SdkManager.Self.DotCallAndroid(1, ConfigManager.CurPlayerConfig.CaseIndex, 1, 1); 
        // Level loading runs on SoundHelper, so it survives this screen being hidden by
        // BeginClick.
        SoundHelper.Self.StartCoroutine(MapManager.Self.AsyncLoadCase(ConfigManager.CurPlayerConfig.CaseIndex));
        // Yields one frame and ends; the level load continues in its own coroutine.
        yield return 1;
    }

    public void SetShow()
    {
        // Hides GameManager's background object, sets up the current car and plays the menu music
        // before the labels are filled.
        GameManager.Self.Bg.SetActive(false);
        SetCar();
        SoundHelper.Self.PlaySound("inmenu",1);
        // A stored 0, or no key at all, means sound on: the close button is shown and both
        // channels are enabled. Any other value shows the open button and mutes both channels.
        int curSwtich = PlayerPrefs.GetInt("SoundSwtich");
        if (curSwtich == 0)
        {
            Bt_CloseSound.gameObject.SetActive(true);
            Bt_OpenSound.gameObject.SetActive(false);
            SoundHelper.Self.SetBackSound(true);
            SoundHelper.Self.SetPlayerAndOtherSound(true);
        }
        else
        {
            Bt_CloseSound.gameObject.SetActive(false);
            Bt_OpenSound.gameObject.SetActive(true);
            SoundHelper.Self.SetBackSound(false);
            SoundHelper.Self.SetPlayerAndOtherSound(false);
        }
       
        // A non-zero cooldown hides the fly box outright. A zero cooldown still goes through the
        // SDK and level checks in FlyBoxAni.
        if (ConfigManager.CurPlayerConfig.FlyBoxTime != 0)
        {       
            Bt_FlyBox.gameObject.SetActive(false);
        }
        else
        {
          
            FlyBoxAni();
        }
        // Labels are refreshed from the player config on every open, independently of the
        // GameManager events.
        Lb_Coin.text =  ConfigManager.CurPlayerConfig.Coin.ToString();
        Lb_Case.text = "当前关卡:" + ConfigManager.CurPlayerConfig.CaseIndex;
        Lb_GeneralBoxNub.text = ConfigManager.CurPlayerConfig.GeneralBoxNub.ToString();
        Lb_GoodBoxNub.text = ConfigManager.CurPlayerConfig.GoodBoxNub.ToString();
        UpdateCarTip();
        SetCar();
        Show();
    }
    /// <summary>
    /// Below MaxCarIndex 26 this shows the current car's speed plus the picture and name of the
    /// MaxCarIndex car. ComdTip lights only if all four part counts, CurBody0 to CurBody3, reach
    /// that car's mod_nub, enj_nub, tire_nub and pai_nub. Example: the car needs 2, 1, 4, 1 and the
    /// player holds 2, 1, 3, 1; tires fall short, so the tip is hidden.
    /// </summary>
    public void UpdateCarTip()
    {
        if (ConfigManager.CurPlayerConfig.MaxCarIndex < 26)
        {          
            Lb_Speed.text = "速度 "+ConfigManager.ClientCarConfig[ConfigManager.CurPlayerConfig.CarIndex].speed;
            ComCar.sprite = Resources.Load<Sprite>("Car2dTex/" + ConfigManager.ClientCarConfig[ConfigManager.CurPlayerConfig.MaxCarIndex].pic);
            TipText.text = ConfigManager.ClientCarConfig[ ConfigManager.CurPlayerConfig.MaxCarIndex].name + "可合成";
            int mod_nub = ConfigManager.ClientCarConfig[ConfigManager.CurPlayerConfig.MaxCarIndex].mod_nub;
            int enj_nub = ConfigManager.ClientCarConfig[ConfigManager.CurPlayerConfig.MaxCarIndex].enj_nub;
            int tire_nub = ConfigManager.ClientCarConfig[ConfigManager.CurPlayerConfig.MaxCarIndex].tire_nub;
            int pai_nub = ConfigManager.ClientCarConfig[ConfigManager.CurPlayerConfig.MaxCarIndex].pai_nub;      
            int CurMod_nub = ConfigManager.CurPlayerConfig.CurBody0;
            int curEnj_nub = ConfigManager.CurPlayerConfig.CurBody1;
            int curTire_nub = ConfigManager.CurPlayerConfig.CurBody2;
            int curPai_nub = ConfigManager.CurPlayerConfig.CurBody3;      
            //合成
            if (CurMod_nub >= mod_nub && curEnj_nub >= enj_nub && curTire_nub >= tire_nub && curPai_nub >= pai_nub)
            {
                ComdTip.SetActive(true);
            }
            else
            {
                ComdTip.SetActive(false);
            }
            
        }
         else//超过最大级显示速度极高
        {
            // From MaxCarIndex 26 upward, config entry 26 supplies the speed and picture, and the
            // compound tip is always hidden.
            int CarIndex = 26;       
            Lb_Speed.text = "速度 " + ConfigManager.ClientCarConfig[CarIndex].speed;
            ComCar.sprite = Resources.Load<Sprite>("Car2dTex/" + ConfigManager.ClientCarConfig[CarIndex].pic);
            ComdTip.SetActive(false);
        }


    }
    /// <summary>
    /// Delegates to GameManager.SetCurCar; UiGetCar also calls this after switching the car.
    /// </summary>
    public void SetCar()
    {
        GameManager.Self.SetCurCar();
    }

 
    /// <summary>
    /// After the base show, the root is scaled by GameManager's X, Y and Z coefficients.
    /// </summary>
    public override void Show()
    {
        base.Show();
        transform.localScale = new Vector3(GameManager.Self.XBigCoefficient, GameManager.Self.YBigCoefficient, GameManager.Self.ZBigCoefficient);
    }
}
