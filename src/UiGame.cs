/*
 * Drives the in-race HUD, where the left and right buttons set the player's steering while held.
 * The panel shows the level number, a progress bar and the top four racers. StartNubIe runs a
 * countdown of one second per step before invoking a callback, guarded by isani so only one runs
 * at a time. Hide resets the player's progress to zero along with the bar. PeoItem carries the
 * name and progress count used for ranking here and by the end panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UiGame : ItemBase
{
    public static string UiName = "UI/UiGame";
    private static UiGame self;
    private Text LbCoin;

    private Text Lb_Case;
    private Image Sp_Liner;
    private Text LbNub;
    private bool isani;
    private EventTrigger Bt_Left;
    private EventTrigger Bt_Right;

    private Transform coinroot;


    private Text[] TextList = new Text[4];
    private GameObject[] OwnBg = new GameObject[4];
    private GameObject[] OtherBg = new GameObject[4];

    public UiGame(Transform ts)
    {
        InitTrans(ts);
        Lb_Case = ts.Find("RoadSilderBg/Text").GetComponent<Text>();
        Sp_Liner = ts.Find("RoadSilderBg/RoadSilderCenter").GetComponent<Image>();
        LbNub = ts.Find("Nub").GetComponent<Text>();
        Bt_Left = ts.Find("Bt_Left").GetComponent<EventTrigger>();
        Bt_Right = ts.Find("Bt_Right").GetComponent<EventTrigger>();

        // Each button gets a PointerDown entry that sets a direction and a PointerUp entry that
        // clears it to RoundType.Null, so steering lasts only while pressed.
        var entryLeft = new EventTrigger.Entry();
        entryLeft.eventID = EventTriggerType.PointerDown;
        entryLeft.callback = new EventTrigger.TriggerEvent();
        entryLeft.callback.AddListener(ClickLeft);
        Bt_Left.triggers.Add(entryLeft);

        var entryLeftUp = new EventTrigger.Entry();
        entryLeftUp.eventID = EventTriggerType.PointerUp;
        entryLeftUp.callback = new EventTrigger.TriggerEvent();
        entryLeftUp.callback.AddListener(ClickLeftUp);
        Bt_Left.triggers.Add(entryLeftUp);

        var entryRight = new EventTrigger.Entry();
        entryRight.eventID = EventTriggerType.PointerDown;
        entryRight.callback = new EventTrigger.TriggerEvent();
        entryRight.callback.AddListener(ClickRight);
        Bt_Right.triggers.Add(entryRight);

        var entryRightUp = new EventTrigger.Entry();
        entryRightUp.eventID = EventTriggerType.PointerUp;
        entryRightUp.callback = new EventTrigger.TriggerEvent();
        entryRightUp.callback.AddListener(ClickRightUp);
        Bt_Right.triggers.Add(entryRightUp);

        for (int i = 0; i < TextList.Length; i++)
        {
            TextList[i] = ts.Find("Body" + i + "/Text").GetComponent<Text>();
            OwnBg[i] = ts.Find("Body" + i + "/Own").gameObject;
            OtherBg[i] = ts.Find("Body" + i + "/Other").gameObject;

            // Own highlight starts off with white text until SetScheduleRanking restyles each
            // slot.
            OwnBg[i].SetActive(false);
            TextList[i].color = new Color(1, 1, 1);
        }

        base.Hide();
    }

    public static UiGame Self
    {
        get
        {
            if (self == null)
            {
                var go = BaseManage<ToolManager>.Self.LoadObj(UiName, GameManager.Self.UiRoot);
                self = new UiGame(go.transform);
            }

            return self;
        }
    }

    private void ClickRightUp(BaseEventData arg0)
    {
        Debug.Log("ClickRightUp");
        PeopleController.Self.CanMove = PeopleController.RoundType.Null;
    }

    private void ClickLeftUp(BaseEventData arg0)
    {
        Debug.Log("ClickLeftUp");
        PeopleController.Self.CanMove = PeopleController.RoundType.Null;
    }

    private void ClickRight(BaseEventData arg0)
    {
        Debug.Log("ClickRight");
        PeopleController.Self.CanMove = PeopleController.RoundType.Right;
    }

    private void ClickLeft(BaseEventData arg0)
    {
        Debug.Log("ClickLeft");
        PeopleController.Self.CanMove = PeopleController.RoundType.Left;
    }

    public void SetShow()
    {
        Show();
        Lb_Case.text = ConfigManager.CurPlayerConfig.CaseIndex.ToString();

        SetScheduleRanking();

        PeopleController.Self.StartBeginAni();
        LbNub.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows nub down to 1, one second each. Example: nub 3 shows 3, 2, 1 over three seconds, then
    /// calls action. If the panel is hidden mid-count, the remaining steps pass without waiting and
    /// action is not called.
    /// </summary>
    private IEnumerator StartNub(int nub, Action action)
    {
        LbNub.gameObject.SetActive(true);
        for (int i = nub - 1; i >= 0; i--)
        {
            if (Father.activeSelf == true)
            {
                LbNub.transform.localScale = Vector3.zero;
                LbNub.text = (i + 1).ToString();
                LbNub.transform.DOScale(1, 1f);
                yield return new WaitForSeconds(1f);
            }
        }

        if (Father.activeSelf == true)
        {
            action();
        }

        // isani is cleared on every path, so a new countdown can start afterwards.
        LbNub.gameObject.SetActive(false);
        isani = false;
    }

    public void StartNubIe(int nub, Action action)
    {
        if (!isani)
        {
            SoundHelper.Self.PlaySound("countdown", 2, 1);
            isani = true;
            // Runs on the SoundHelper component, so stopping GameManager's coroutines does not end
            // it.
            SoundHelper.Self.StartCoroutine(StartNub(nub, action));
        }
    }

    public void SetScheduleRanking()
    {
        // The float cast keeps the fraction: progress 25 on a map of 100 fills 0.25, where integer
        // division would give 0.
        Sp_Liner.fillAmount = (float)PeopleController.Self.CurNub / MapManager.Self.MainMapNub;
        List<PeoItem> rankList = new List<PeoItem>();
        rankList.Add(new PeoItem(PeopleController.Self.Name, PeopleController.Self.CurNub));
        for (int i = 0; i < AiManager.Self.AiCarList.Count; i++)
        {
            rankList.Add(new PeoItem(AiManager.Self.AiCarList[i].AiName, AiManager.Self.AiCarList[i].CurNub));
            rankList[rankList.Count - 1].coinnub = AiManager.Self.AiCarList[i].CoinNub;
        }

        // Sorted by progress, highest first; the first three slots are written directly, so at
        // least two AI cars must be present.
        rankList.Sort((st1, st2) => st2.nub.CompareTo(st1.nub));
        TextList[0].text = "1." + rankList[0].name;
        TextList[1].text = "2." + rankList[1].name;
        TextList[2].text = "3." + rankList[2].name;

        for (int i = 0; i < rankList.Count; i++)
        {
            // Only four slots exist. The player's slot gets the Own background and black text, and
            // the others get the Other background and white text.
            if (i < 4)
            {
                if (rankList[i].name == PeopleController.Self.Name)
                {
                    OwnBg[i].SetActive(true);
                    OtherBg[i].SetActive(false);
                    TextList[i].color = new Color(0, 0, 0);
                }
                else
                {
                    OwnBg[i].SetActive(false);
                    OtherBg[i].SetActive(true);
                    TextList[i].color = new Color(1, 1, 1);
                }
            }
        }

        // The fourth slot and its parent show only with four or more racers.
        if (rankList.Count > 3)
        {
            TextList[3].text = "4." + rankList[3].name;
            TextList[3].gameObject.SetActive(true);
            TextList[3].transform.parent.gameObject.SetActive(true);
        }
        else
        {
            TextList[3].gameObject.SetActive(false);
            TextList[3].transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the player's zero-based place as the first sorted entry whose progress equals the
    /// player's, so a tie with an AI listed ahead gives that AI's place. The player's own entry
    /// always matches, so the loop returns before the 0 fallback.
    /// </summary>
    public int GetCurIndex()
    {
        List<PeoItem> rankList = new List<PeoItem>();
        rankList.Add(new PeoItem(PeopleController.Self.Name, PeopleController.Self.CurNub));
        for (int i = 0; i < AiManager.Self.AiCarList.Count; i++)
        {
            rankList.Add(new PeoItem(AiManager.Self.AiCarList[i].AiName, AiManager.Self.AiCarList[i].CurNub));
            rankList[rankList.Count - 1].coinnub = AiManager.Self.AiCarList[i].CoinNub;
        }

        rankList.Sort((st1, st2) => st2.nub.CompareTo(st1.nub));
        for (int i = 0; i < rankList.Count; i++)
        {
            if (rankList[i].nub == PeopleController.Self.CurNub)
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// Hides at once with no tween and clears the player's progress and the bar, so the next race
    /// starts from zero.
    /// </summary>
    public override void Hide()
    {
        PeopleController.Self.CurNub = 0;
        Sp_Liner.fillAmount = 0;
        SdkManager.Self.RemoveBannerAd();
        base.Hide();
    }

    /// <summary>
    /// Sets the scale directly rather than tweening, and shows the banner ad for the race.
    /// </summary>
    public override void Show()
    {
        base.Show();
        SdkManager.Self.PlayBannerAd();
        transform.localScale = new Vector3(GameManager.Self.XBigCoefficient, GameManager.Self.YBigCoefficient, GameManager.Self.ZBigCoefficient);
    }
}

/// <summary>
/// Ranking entry: nub is the progress count sorted on, and coinnub is copied for AI cars only.
/// </summary>
public class PeoItem
{
    public string name;
    public int nub;
    public int coinnub;

    public PeoItem(string curname, int curnub)
    {
        name = curname;
        nub = curnub;
    }
}
