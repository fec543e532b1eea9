/*
 * Runs the end-of-race reward panel, which is created once on first use through Self. SetShow
 * ranks the player and the AI cars by progress and fills the RankItem rows. The player's row
 * writes the coin total into AllCount, and SetShow then rolls which of two boxes is offered from
 * the level's probability table. ClickGet grants one box and AllCount coins, while ClickDouble
 * waits for a video ad and grants two boxes and double coins. Both return to the start screen, and
 * isclaimed, reset by each SetShow, stops a second grant.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UiEnding : ItemBase
{
    public static string UiName = "UI/UiEnding";
    private static UiEnding self;
    private Button Bt_Double;
    private Button Bt_Get;
    private Text Lb_CoinNub;
    /// <summary>
    /// Coins the player earns this race, set by the player's RankItem row and paid once by ClickGet
    /// or doubled by ClickDouble.
    /// </summary>
    private int AllCount;
    private Transform AniRoot;
    public int CurOpenBodyNub;
    private int ownindex = 1;

    private RankItem[] rankItems = new RankItem[6];
    private int maxcoinnub;

    private Button[] Box = new Button[2];
    /// <summary>
    /// Either 1 or 2, rolled in SetShow; picks both the box granted and its fly animation in the
    /// click handlers.
    /// </summary>
    private int boxindex;
    public List<string> CurName = new List<string>();

    public List<int> BoxBodyList = new List<int>();
    // Set by the first claim; the panel stays active through the 0.5 s shrink.
    private bool isclaimed;

    public UiEnding(Transform ts)
    {
        InitTrans(ts);
        AniRoot = ts.Find("Root");
        Bt_Double = ts.Find("Root/Bt_Double").GetComponent<Button>();
        Bt_Get = ts.Find("Root/Bt_Get").GetComponent<Button>();
        Lb_CoinNub = ts.Find("Root/CoinRoot/Money").GetComponent<Text>();

        Bt_Double.onClick.AddListener(ClickDouble);
        Bt_Get.onClick.AddListener(ClickGet);

        for (int i = 0; i < rankItems.Length; i++)
        {
            rankItems[i] = new RankItem(transform.Find("Root/Rank" + i));
        }

        // Without video ads the doubled reward cannot be offered, so that button is removed and
        // Get is moved to x = 0, keeping its height.
        if (!SdkManager.Self.isneedplaymv)
        {
            Bt_Double.gameObject.SetActive(false);
            Bt_Get.transform.localPosition = new Vector3(0, Bt_Get.transform.localPosition.y, 0);
        }

        Box[0] = AniRoot.Find("Box0").GetComponent<Button>();
        Box[1] = AniRoot.Find("Box1").GetComponent<Button>();
        // Calls the base Hide, not the override, so the panel starts inactive without the shrink
        // tween or clearing CurName.
        base.Hide();
    }

    public static UiEnding Self
    {
        get
        {
            if (self == null)
            {
                var go = BaseManage<ToolManager>.Self.LoadObj(UiName, GameManager.Self.UiRoot);
                self = new UiEnding(go.transform);
            }

            return self;
        }
    }

    /// <summary>
    /// Draws two different indices, 0 to 6, from the seven weights without replacement. Each pass
    /// rolls within the weight still left and walks cumulative buckets. It takes the bucket holding
    /// the roll, then removes that entry and subtracts its weight so it cannot repeat. Example:
    /// weights 30, 20, 10, 10, 10, 10, 10 and a roll of 35 land in [30, 50), giving index 1. The
    /// second roll then comes from 0 to 79 over the six remaining entries.
    /// </summary>
    public List<int> GetBoxIndex(boxprobitem item)
    {
        List<int> list = new List<int>();
        List<PropItem> ItemList = new List<PropItem>();
        ItemList.Add(new PropItem(0, item.mod));
        ItemList.Add(new PropItem(1, item.enj));
        ItemList.Add(new PropItem(2, item.pai1));
        ItemList.Add(new PropItem(3, item.pai2));
        ItemList.Add(new PropItem(4, item.tire1));
        ItemList.Add(new PropItem(5, item.tire2));
        ItemList.Add(new PropItem(6, item.tire3));
        int maxprop = 100;
        for (int i = 0; i < 2; i++)
        {
            Debug.Log("maxprop=" + maxprop);
            // Random.Range with int bounds excludes the upper bound, so roll falls in
            // 0..maxprop-1, and each bucket is [left, right).
            var roll = UnityEngine.Random.Range(0, maxprop);
            Debug.Log("roll=" + roll);
            var leftnub = 0;
            var rightnub = 0;
            for (int j = 0; j < ItemList.Count; j++)
            {
                leftnub = rightnub;
                rightnub += ItemList[j].curprop;
                Debug.Log(leftnub + "   " + rightnub);
                if (roll >= leftnub && roll < rightnub)
                {
                    list.Add(ItemList[j].index);
                    maxprop -= ItemList[j].curprop;
                    ItemList.RemoveAt(j);
                    break;
                }
            }
        }

        Debug.Log(list[0]);
        Debug.Log(list[1]);
        return list;
    }

    private void ClickDouble()
    {
        // The claim guard is checked only after the ad reports success, so a failed ad leaves both
        // buttons usable.
        SdkManager.Self.PlayVideoAd((state) =>
        {
            if (state)
            {
                if (isclaimed)
                {
                    return;
                }
                isclaimed = true;
                if (boxindex == 1)
                {
                    ConfigManager.AddGeneralBox(2, true);
                    UiBoxAni.Self.SetShow(1, Bt_Double.transform.position, UiGameBegin.Self.Bt_GeneralBox.transform.position);
                }
                else
                {
                    UiBoxAni.Self.SetShow(2, Bt_Double.transform.position, UiGameBegin.Self.Bt_GoodBox.transform.position);
                    ConfigManager.AddGoodBox(2, true);
                }

                ConfigManager.UpdateCoin(AllCount * 2, true);
                UiCoinAni.Self.ShowCoinAni(Bt_Get.transform.position, UiGameBegin.Self.coinroot.position, AllCount * 2);
                SdkManager.Self.DotCallAndroid(4, 1, 1, 9);
                GameManager.Self.SetNext(true);
                UiGameBegin.Self.SetShow();
                UiGame.Self.Hide();
                Hide();
            }
            else
            {
                SdkManager.Self.DotCallAndroid(4, 1, 2, 9);
                UiTip.Self.SetShow("广告播放失败");
            }
        });
    }

    private void ClickGet()
    {
        if (isclaimed)
        {
            return;
        }
        isclaimed = true;
        // Range(0, 8) yields 0 to 7, so the interstitial plays on seven of eight claims, skipped
        // only on a roll of 2.
        var roll = UnityEngine.Random.Range(0, 8);
        if (roll != 2)
        {
            SdkManager.Self.DotCallAndroid(4, 1, 1, 10);
            SdkManager.Self.PlayInteractionAd();
        }

        // Screens switch before rewards are granted; AllCount was fixed in SetShow, so hiding the
        // race HUD, which resets progress, does not change the payout.
        GameManager.Self.SetNext(true);
        UiGameBegin.Self.SetShow();
        UiGame.Self.Hide();

        if (boxindex == 1)
        {
            UiBoxAni.Self.SetShow(1, Bt_Get.transform.position, UiGameBegin.Self.Bt_GeneralBox.transform.position);
            ConfigManager.AddGeneralBox(1, true);
        }
        else
        {
            ConfigManager.AddGoodBox(1, true);
            UiBoxAni.Self.SetShow(2, Bt_Get.transform.position, UiGameBegin.Self.Bt_GoodBox.transform.position);
        }

        ConfigManager.UpdateCoin(AllCount, true);


        UiCoinAni.Self.ShowCoinAni(Bt_Get.transform.position, UiGameBegin.Self.coinroot.position, AllCount);
        Hide();
    }

    public void SetShow()
    {
        // Does nothing while the lose panel or this panel is open, including during this panel's
        // 0.5 s shrink, so the ranking and box are not rerolled mid-claim.
        if (UiEndLose.Self.Father.activeSelf == true)
            return;
        if (Father.activeSelf == true)
            return;
        Show();

        isclaimed = false;
        CurOpenBodyNub = 0;
        maxcoinnub = 0;
        List<PeoItem> rankList = new List<PeoItem>();
        // The player goes first, then each AI car; List.Sort is not stable, so racers with equal
        // progress may come out in either order.
        rankList.Add(new PeoItem(PeopleController.Self.Name, PeopleController.Self.CurNub));
        for (int i = 0; i < AiManager.Self.AiCarList.Count; i++)
        {
            rankList.Add(new PeoItem(AiManager.Self.AiCarList[i].AiName, AiManager.Self.AiCarList[i].CurNub));
            rankList[rankList.Count - 1].coinnub = AiManager.Self.AiCarList[i].CoinNub;
        }

        rankList.Sort((st1, st2) => st2.nub.CompareTo(st1.nub));

        for (int i = 0; i < rankItems.Length; i++)
        {
            rankItems[i].Hide();
        }

        for (int i = 0; i < rankList.Count; i++)
        {
            rankItems[i].SetShow(rankList[i], i + 1);
        }

        // Only five places stay visible. Example: with six racers and the player sixth, row 4
        // (fifth place) is hidden so the player's row still shows; otherwise row 5 is hidden.
        if (rankList.Count > 5)
        {
            if (rankList[5].name == PeopleController.Self.Name)
            {
                rankItems[4].Hide();
            }
            else
            {
                rankItems[5].Hide();
            }
        }

        GameManager.Self.StopAllCoroutines();
        if (ConfigManager.CaseBoxProbConfig.ContainsKey(ConfigManager.CurPlayerConfig.CaseIndex))
        {
            // The roll is 0 to 99 and the test uses <=, so a box1prob of 30 gives the general box
            // on 31 of 100 rolls, and levels missing from the table always get it.
            var roll = UnityEngine.Random.Range(0, 100);
            if (roll <= ConfigManager.CaseBoxProbConfig[ConfigManager.CurPlayerConfig.CaseIndex].box1prob)
            {
                boxindex = 1;
            }
            else
            {
                boxindex = 2;
            }
        }
        else
        {
            Debug.Log("当前关卡没有配表" + ConfigManager.CurPlayerConfig.CaseIndex);
            boxindex = 1;
        }

        BoxBodyList = new List<int>();

        if (boxindex == 1)
        {
            Box[0].gameObject.SetActive(true);
            Box[1].gameObject.SetActive(false);
        }
        else
        {
            Box[0].gameObject.SetActive(false);
            Box[1].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Grows from zero to the GameManager scale coefficients over 0.3 s, hiding Double again each
    /// time video ads are unavailable.
    /// </summary>
    public override void Show()
    {
        base.Show();
        AniRoot.localScale = Vector3.zero;
        AniRoot.DOScale(new Vector3(GameManager.Self.XBigCoefficient, GameManager.Self.YBigCoefficient, GameManager.Self.ZBigCoefficient), 0.3f).SetEase(Ease.InCubic);
        if (!SdkManager.Self.isneedplaymv)
        {
            Bt_Double.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Deactivates only when the 0.5 s tween completes, so Father stays active until then and
    /// SetShow refuses to reopen meanwhile.
    /// </summary>
    public override void Hide()
    {
        CurName = new List<string>();
        AniRoot.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InCubic).OnComplete(() => { base.Hide(); });
    }

    /// <summary>
    /// Waits one second, then plays an interstitial ad, once started as a coroutine.
    /// </summary>
    private IEnumerator PlayMv()
    {
        yield return new WaitForSeconds(1f);
        SdkManager.Self.PlayInteractionAd();
    }

    public class RankItem : ItemBase
    {
        private Text Lb_Name;
        private Text Lb_Coin;
        private GameObject Icon_No;
        private GameObject Obj_Own;


        private GameObject Bg_Own;

        public RankItem(Transform ts)
        {
            InitTrans(ts);
            Lb_Name = ts.Find("Text").GetComponent<Text>();
            Lb_Coin = ts.Find("Money").GetComponent<Text>();
            Icon_No = ts.Find("Icon_No").gameObject;
            Obj_Own = ts.Find("Own").gameObject;
            Bg_Own = ts.Find("Bg_Own").gameObject;
        }

        /// <summary>
        /// The place is 1-based. The reward is CaseIndex × 10, times 5 for first, 3 for second, 2
        /// for third and 1 otherwise; at CaseIndex 4 that is 200, 120, 80 and 40.
        /// </summary>
        public void SetShow(PeoItem peoItem, int place)
        {
            if (peoItem.nub < MapManager.Self.MainMapNub)
            {
                Icon_No.SetActive(true);
            }
            else
            {
                Icon_No.SetActive(false);
            }


            var tcoin = ConfigManager.CurPlayerConfig.CaseIndex * 10;

            if (place == 1)
            {
                tcoin *= 5;
            }
            else if (place == 2)
            {
                tcoin *= 3;
            }
            else if (place == 3)
            {
                tcoin *= 2;
            }

            // Matches by name only, so any entry named like the player is styled and credited as
            // the player.
            if (peoItem.name.Equals(PeopleController.Self.Name))
            {
                Obj_Own.SetActive(true);
                Bg_Own.SetActive(true);
                Lb_Name.color = new Color(0, 0, 0);
                Lb_Coin.color = new Color(0, 0, 0);
                // Adds collected coins scaled by level to the place reward. Example: second place,
                // CaseIndex 4, CoinNub 7 gives 120 + 7 × 4 = 148. It writes through the static
                // self, so the panel must exist via Self.
                self.AllCount = tcoin + PeopleController.Self.CoinNub * ConfigManager.CurPlayerConfig.CaseIndex;
                self.Lb_CoinNub.text = self.AllCount.ToString();
            }
            else
            {
                Obj_Own.SetActive(false);
                Bg_Own.SetActive(false);
                Lb_Name.color = new Color(1, 1, 1);
                Lb_Coin.color = new Color(1, 1, 1);
            }

            Lb_Coin.text = tcoin.ToString();
            Lb_Name.text = peoItem.name;
            Show();
        }
    }

    public class PropItem
    {
        public int index;
        public int curprop;

        public PropItem(int id,int prop)
        {
            curprop = prop;
            index = id;
        }
    }
}
