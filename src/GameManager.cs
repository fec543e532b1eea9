/*
 * Sets up the scene. Awake caches child objects, records the camera's starting pose and scales
 * three size coefficients by the screen measured against 1080 by 1920. Start shows the loading
 * screen and runs StartLoad, which restores or creates the player config, moves the sign-in day
 * forward when it is due, then opens the begin screen and starts AutoIE. SetCurCar keeps one car
 * model under RawRoot. The player config is written to PlayerPrefs on destroy, on pause and on
 * focus loss.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;
using DG.Tweening;

public class GameManager : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake; MapManager and NameCanvasMono read Bg and PeoPleCamTrans through it.
    /// </summary>
    public static GameManager Self;

    [HideInInspector]
    public Transform UiRoot;
    [HideInInspector]
    public Transform PeoPleCamTrans;

    public InterUpdateCoin UpdateComdCarTime;
    public InterUpdateCoin UpdateFlyCarTime;
    public InterUpdateCoin UpdateGold;
    public InterUpdateCoin UpdateBoxNub;

    Vector3 defaultcampos;
    Vector3 defaultcameuler;

    public GameObject Bg;

    public bool SwitchSign;

    public GameObject CurCar;
    public Transform CurCarRoot;
    /// <summary>
    /// Awake multiplies each inspector value by a screen ratio: on a 720 by 1280 screen a base of 1
    /// becomes 720/1080 ≈ 0.667 for X and Z and 1280/1920 ≈ 0.667 for Y.
    /// </summary>
    public float XBigCoefficient = 1;
    public float YBigCoefficient = 1;
    public float ZBigCoefficient = 1;
    // Use this for initialization
    public void Awake()
    {
        Self = this;
        Bg = transform.Find("floor").gameObject;
        ConfigManager.Init();
        UiRoot = transform.Find("Canvas");
        PeoPleCamTrans = transform.Find("PeoCamera");
        defaultcampos = PeoPleCamTrans.position;
        defaultcameuler = PeoPleCamTrans.eulerAngles;
        // -1 makes the first SetCurCar call build a model for any non-negative CarIndex.
        lastid = -1;
        CurCar = null;
        CurCarRoot = transform.Find("RawRoot");

        float w = Screen.width; float h = Screen.height;
        float defw = 1080f;float defh = 1920f;
        XBigCoefficient = XBigCoefficient * (w / defw);
        YBigCoefficient = YBigCoefficient * (h / defh);
        ZBigCoefficient = ZBigCoefficient * (w / defw);

    }

    // Use this for initialization
    public void Start()
    {
        UiLoading.Self.SetShow();
        StartCoroutine(StartLoad());
    }

    IEnumerator StartLoad()
    {
        // Yielding a plain value waits one frame, so the loading screen shown in Start can draw
        // before the config work below.
        yield return 1;
        ConfigManager.InitCorResConfig();
        if (PlayerPrefs.HasKey("PlayerConfig"))
        {
            string value = PlayerPrefs.GetString("PlayerConfig");
            ConfigManager.CurPlayerConfig = new UsePlayConfig();
            ConfigManager.CurPlayerConfig.Unserialized(value);
        }
        else
        {
            ConfigManager.CurPlayerConfig = new UsePlayConfig();
            ConfigManager.CurPlayerConfig.CaseIndex = 1;
            // LeaveTime starts at now, so on a first run the sign-in offset below comes out near
            // 0.
            ConfigManager.CurPlayerConfig.LeaveTime = ConfigManager.GetTimeStamp().ToString();
            ConfigManager.CurPlayerConfig.CarIndex = 1;
            ConfigManager.CurPlayerConfig.Coin = 0;
            ConfigManager.CurPlayerConfig.CurBody0 = 0;
            ConfigManager.CurPlayerConfig.CurBody1 = 0;
            ConfigManager.CurPlayerConfig.CurBody2 = 0;
            ConfigManager.CurPlayerConfig.CurBody3 = 0;
            ConfigManager.CurPlayerConfig.MaxCarIndex = 2;
        }

        //签到检查
        int offset = (int)ConfigManager.GetTimeStamp() - int.Parse(ConfigManager.CurPlayerConfig.LeaveTime);
        // offset is the GetTimeStamp difference since LeaveTime. Without SignDay this is the first
        // run, so day 1 is set and HasSignDay is left alone.
        if (!PlayerPrefs.HasKey("SignDay"))
        {
            PlayerPrefs.SetInt("SignDay", 1);//进入第一天
        }
        else
        {
            int curday = PlayerPrefs.GetInt("SignDay");
            int hasday = PlayerPrefs.GetInt("HasSignDay");
            // The day only moves on once it has been signed, meaning HasSignDay equals SignDay.
            // GetInt returns 0 for a missing HasSignDay, so with SignDay 1 and no HasSignDay the
            // day stays at 1 however large offset is.
            if (curday == hasday)
            {
                if (offset > 28800)
                {
                    //次日了
                    if (PlayerPrefs.HasKey("PlayCount"))
                    {
                        PlayerPrefs.DeleteKey("PlayCount");
                    }
                    PlayerPrefs.SetInt("SignDay", curday + 1);
                }

            }
        }

        UiGameBegin.Self.SetShow();

        // The build screen answers the countdown AutoIE raises; its constructor subscribes.
        if (ConfigManager.CurPlayerConfig.addcartime > 0)
        {
            UiCompound.Self.UpdateTime();
        }
        AutoIE.Self.StartIe();
        UiLoading.Self.Hide();
    }

    public void RestCamPos()
    {
        PeoPleCamTrans.position = defaultcampos;
        PeoPleCamTrans.eulerAngles = defaultcameuler;
    }

    private void OnGUI()
    {
    }

    int lastid = -1;
    int index = 1;

    public void SetCurCar()
    {
        // Returns at once when CarIndex matches the last call, so repeated calls keep the same
        // model and its rotation.
        if (lastid == ConfigManager.CurPlayerConfig.CarIndex)
        {
            return;
        }
        lastid = ConfigManager.CurPlayerConfig.CarIndex;
        if (CurCar == null)
        {
            CarItemConfig co = ConfigManager.ClientCarConfig[ConfigManager.CurPlayerConfig.CarIndex];
            // Model path comes from the car's config entry: a carid of 7 loads "CarModel/Model7".
            // Position is set after parenting, so x = -1000 is in world space, while the scale of
            // 10 is relative to CurCarRoot.
            GameObject go = GameObject.Instantiate((GameObject)Resources.Load("CarModel/Model" + co.carid));
            go.transform.parent = CurCarRoot;
            go.transform.position = new Vector3(-1000f, 0, 0);
            go.transform.eulerAngles = new Vector3(0, -219f, 0);
            go.transform.localScale = new Vector3(10, 10, 10);
            CurCar = go;
            return;
        }
        else
        {
            GameObject.Destroy(CurCar);
            CurCar = null;
            CarItemConfig co = ConfigManager.ClientCarConfig[ConfigManager.CurPlayerConfig.CarIndex];
            GameObject go = GameObject.Instantiate((GameObject)Resources.Load("CarModel/Model" + co.carid));
            go.transform.parent = CurCarRoot;
            go.transform.position = new Vector3(-1000f, 0, 0);
            go.transform.eulerAngles = new Vector3(0, -219f, 0);
            go.transform.localScale = new Vector3(10, 10, 10);
            CurCar = go;
        }
    }


    public void RotateCar(bool isright)
    {
        // The starting 5 is always replaced, so each call turns the car by one degree: a yaw of
        // 100 becomes 101 to the right or 99 to the left, with x and z reset to 0.
        int step = 5;
        if (isright)
        {
            step = 1;
        }
        else
        {
            step = -1;
        }
        CurCar.transform.eulerAngles = new Vector3(0, CurCar.transform.eulerAngles.y + step, 0);

    }



    public void SetNext(bool neednext)
    {
        if (neednext)
        {
            // Only changes the in-memory config; it reaches PlayerPrefs at the next
            // SavePlayerConfig.
            ConfigManager.CurPlayerConfig.CaseIndex = ConfigManager.CurPlayerConfig.CaseIndex + 1;
        }
    }


    public void SavePlayerConfig()
    {
        if (ConfigManager.CurPlayerConfig != null)
        {
            // LeaveTime is stamped on every save, and the sign-in offset in StartLoad is measured
            // from it.
            ConfigManager.CurPlayerConfig.LeaveTime = ConfigManager.GetTimeStamp().ToString();
            PlayerPrefs.SetString("PlayerConfig", ConfigManager.CurPlayerConfig.Serialized().ToString());
        }
    }

    public void OnDestroy()
    {
        SavePlayerConfig();
    }
    public void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            SavePlayerConfig();
        }
        else
        {

        }
    }

    public void OnApplicationFocus(bool focus)
    {
        if (focus)
        {

        }
        else
        {
            SavePlayerConfig();
        }
    }
}
