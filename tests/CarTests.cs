/*
 * Drives the game from launch through its menu to check the car collection. It covers equipping
 * owned cars from the scrolling list, the build panel's checks on parts and coins, and building
 * the next car either at once or after a countdown that a rewarded video can skip. It also covers
 * the two kinds of box that hand out parts. Each test calls Launch, sets fields of Save directly
 * to put the player in the wanted state, clicks buttons, advances time with Host.Run, and reads
 * results back from Save, shown texts and the scene. The helpers at the end read and write the
 * four part counters in the order body, engine, tires, plates.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The car collection from the menu: the car list, building the next car, and the boxes whose
/// parts build it.
/// </summary>
public class CarTests : GameTest
{
    [Fact]
    public void CarListEquipsAnOwnedCarAndLockedCarsCannotBeEquipped()
    {
        Launch();
        Save.MaxCarIndex = 4;
        Host.Click("Bt_Change");
        Assert.True(Shown("Bt_HaveZhuangbei"));
        // The list holds 27 cars, so each step is 1/26. A drag to 0.09 is 2.34 steps, and after a
        // second the list settles on step 2, the third car.
        Host.Drag("ScrollView", 0.09f);
        Host.Run(1);
        Assert.Equal(2f / 26, Host.Find("ScrollView").GetComponent<ScrollRect>().horizontalNormalizedPosition, 3);
        Assert.Equal("赛车3", TextOf("UiChangeCar(Clone)/Root/Lb_0"));
        // Equipping stores the car's number counting from 1, so the third car gives CarIndex 3.
        Host.Click("Bt_Zhuangbei");
        Assert.Equal(3, Save.CarIndex);
        Assert.True(Shown("Bt_HaveZhuangbei"));
        // Step 10 is the eleventh car, which is locked with MaxCarIndex 4, so the list offers
        // unlocking instead of equipping.
        Host.Drag("ScrollView", 10f / 26);
        Host.Run(1);
        Assert.Equal("赛车11", TextOf("UiChangeCar(Clone)/Root/Lb_0"));
        Assert.True(Shown("Bt_UnLock"));
        Assert.False(Shown("Bt_Zhuangbei"));
        // Closing after only looking at a locked car keeps the earlier choice, and the racer's
        // Model child then holds just the equipped car's model.
        Host.Click("UiChangeCar(Clone)/Root/Bt_Close");
        Host.Run(1);
        Assert.False(Shown("UiChangeCar(Clone)"));
        Assert.Equal(3, Save.CarIndex);
        Assert.Equal("Model3(Clone)", GameManager.Self.CurCar.name);
        Transform raceCar = PeopleController.Self.transform.Find("Model");
        Assert.Equal(1, raceCar.childCount);
        Assert.Equal("Model3(Clone)", raceCar.GetChild(0).name);
    }

    [Fact]
    public void BuildPanelShowsMissingPartsThenMissingCoins()
    {
        Launch();
        Host.Click("UiGameBegin(Clone)/Bt_Com");
        // With a fresh save the panel offers the second car and shows each part as owned/needed,
        // here 0 of 1.
        Assert.Equal("赛车2", TextOf("Lb_Head"));
        Assert.Equal("0/1", TextOf("Root/Item0/Text"));
        Assert.True(Shown("RootNotGet"));
        Assert.False(Shown("RootGet"));
        Host.Click("UiCompound(Clone)/Root/Bt_Close");
        Host.Run(1);
        Assert.False(Shown("UiGameBegin(Clone)/Bt_Com/Tip"));
        // Every part is now present but the coins are one short of the car's 100, so the panel
        // shows the price and hides its build button. Once the panel closes, the menu's build
        // button shows the tip that stayed hidden while parts were missing.
        SetParts(1, 1, 1, 1);
        Save.Coin = 99;
        Host.Click("UiGameBegin(Clone)/Bt_Com");
        Assert.False(Shown("RootNotGet"));
        Assert.Equal("100", TextOf("Bt_NotCom/Lb_Nub"));
        Assert.False(Shown("RootGet/Bt_Com"));
        Host.Click("UiCompound(Clone)/Root/Bt_Close");
        Host.Run(1);
        Assert.True(Shown("UiGameBegin(Clone)/Bt_Com/Tip"));
    }

    [Fact]
    public void BuildingGivesTheNextCarAtOnceAndLeftoverPartsPayCoins()
    {
        Launch();
        Save.CaseIndex = 2;
        Save.Coin = 150;
        // Three bodies and two tires leave two bodies and one tire over after the one of each the
        // car takes.
        SetParts(3, 1, 2, 1);
        Host.Click("UiGameBegin(Clone)/Bt_Com");
        Host.Click("RootGet/Bt_Com");
        Assert.Equal("赛车2   127", TextOf("UiGetCar(Clone)/Root/Lb_Name"));
        Assert.Equal(3, Save.MaxCarIndex);
        Assert.Equal(2, Save.CarIndex);
        // 150 - 100 for the car, then 2 bodies x level 2 x 4 and 1 tire x level 2 x 2.
        Assert.Equal(70, Save.Coin);
        Assert.Equal(new[] { 0, 0, 0, 0 }, Parts());
        // After building, the menu header has already moved on to the third car.
        Assert.Equal("赛车3", TextOf("Lb_Head"));
        Host.Click("UiGetCar(Clone)/Root/Bt_Ok");
        Host.Run(1);
        Assert.False(Shown("UiGetCar(Clone)"));
        Assert.Equal("70", TextOf("Coin_Root/Text"));
        Assert.Equal("Model2(Clone)", GameManager.Self.CurCar.name);
    }

    [Fact]
    public void WithVideosOnABuildCountsDownAndAVideoSkipsTheCountdown()
    {
        Launch();
        // With videos on, building starts a countdown instead of giving the car, 60 seconds for
        // the second car, so MaxCarIndex stays 2 until it runs out.
        VideosOn();
        Save.Coin = 250;
        SetParts(1, 1, 1, 1);
        Host.Click("UiGameBegin(Clone)/Bt_Com");
        Host.Click("RootGet/Bt_Com");
        Assert.Equal(60, Save.addcartime);
        Assert.Equal(2, Save.MaxCarIndex);
        Assert.True(Shown("Bt_Time"));
        // After 2 of the 60 seconds the button reads 00:58, and 58 more seconds finish the
        // countdown and give the car.
        Host.Run(2);
        Assert.Equal("00:58", TextOf("Bt_Time/Lb_Nub"));
        Host.Run(58);
        Assert.Equal(3, Save.MaxCarIndex);
        Assert.Equal("赛车2   127", TextOf("UiGetCar(Clone)/Root/Lb_Name"));
        Host.Click("UiGetCar(Clone)/Root/Bt_Ok");
        SetParts(1, 1, 1, 1);
        Host.Click("UiGameBegin(Clone)/Bt_Com");
        Host.Click("RootGet/Bt_Com");
        // The third car's countdown is 90 seconds, and a successful rewarded video sent to
        // SdkManager ends it at once and gives the car.
        Assert.Equal(90, Save.addcartime);
        Host.Click("Bt_Time");
        Host.Send("SdkManager", "OnRewardADSuccess", null);
        Assert.Equal(0, Save.addcartime);
        Assert.Equal(4, Save.MaxCarIndex);
        Assert.Equal("赛车3   134", TextOf("UiGetCar(Clone)/Root/Lb_Name"));
        // Three more seconds give no second car, and the coins are spent exactly: 250 - 100 - 150
        // = 0 for the two builds.
        Host.Run(3);
        Assert.Equal(4, Save.MaxCarIndex);
        Assert.Equal(0, Save.Coin);
    }

    [Fact]
    public void ACountdownRestoredAtLaunchStillGivesTheCarAndTheFlyBoxCooldownRunsOut()
    {
        Launch();
        Save.CaseIndex = 4;
        Save.addcartime = 5;
        Save.FlyBoxTime = 3;
        // Quit, Reset and LoadScene restart the game on the same Dir, so the 5-second build
        // countdown and the 3-second fly box cooldown are read back at launch, and six seconds
        // outlast both.
        Host.Quit();
        Host.Reset(Dir);
        Host.LoadScene("Game");
        VideosOn();
        Host.Run(6);
        Assert.Equal(3, Save.MaxCarIndex);
        Assert.Equal("赛车2   127", TextOf("UiGetCar(Clone)/Root/Lb_Name"));
        Assert.True(Shown("FlyBox"));
    }

    [Fact]
    public void AllCarsBuiltShowsATipInsteadOfTheBuildPanel()
    {
        Launch();
        // MaxCarIndex 27 counts as every car built, so the build button shows a tip and no panel
        // opens.
        Save.MaxCarIndex = 27;
        Host.Click("UiGameBegin(Clone)/Bt_Com");
        Assert.Equal("所有车辆已合成,你真棒!", TextOf("UiTip(Clone)/Root/Text"));
        Assert.False(Shown("UiCompound(Clone)"));
    }

    [Fact]
    public void NoBoxShowsATipThatGoesAwayAfterTwoSeconds()
    {
        Launch();
        // With no box of this kind the click shows a tip and opens no box, and the tip is still up
        // after 1.5 seconds and gone after 3.
        Host.Click("Bt_Box1");
        Assert.Equal("请去收集宝箱喔", TextOf("UiTip(Clone)/Root/Text"));
        Assert.False(Shown("UiOpenBox(Clone)"));
        Host.Run(1.5f);
        Assert.True(Shown("UiTip(Clone)"));
        Host.Run(1.5f);
        Assert.False(Shown("UiTip(Clone)"));
    }

    [Fact]
    public void OpeningABoxSpendsOneAndAddsTheTwoPartsShown()
    {
        Launch();
        Save.GoodBoxNub = 2;
        Host.Click("Bt_Box2");
        // Opening one of two boxes leaves 1, and the box button's Tip1 label shows that count.
        Assert.Equal("1", TextOf("Bt_Box2/Tip1"));
        Assert.Equal(1, Save.GoodBoxNub);
        // The parts added over all four slots equal the two counts the window shows.
        Assert.Equal(ShownNub(0) + ShownNub(1), Parts().Sum());
        Host.Click("UiOpenBox(Clone)/Root/Bt_Ok");
        Host.Run(1);
        Assert.False(Shown("UiOpenBox(Clone)"));
    }

    [Fact]
    public void EachBoxGivesTwoDifferentPartsEachToTheSlotItsPictureShows()
    {
        Launch();
        // A fixed seed makes the 60 draws repeatable, and the clicks alternate between the two box
        // kinds, 30 each, so every box is used.
        Random.InitState(7);
        Save.GeneralBoxNub = 30;
        Save.GoodBoxNub = 30;
        var kinds = new HashSet<string>();
        for (int i = 0; i < 60; i++)
        {
            int[] before = Parts();
            Host.Click(i % 2 == 0 ? "Bt_Box1" : "Bt_Box2");
            int[] expected = (int[])before.Clone();
            var drawn = new List<string>();
            for (int item = 0; item < 2; item++)
            {
                // The picture is CarBody/Body<slot>Bg_<car>.
                int slot = Host.Find("UiOpenBox(Clone)/Root/Item" + item + "/Image").GetComponent<Image>().sprite.name[4] - '0';
                expected[slot] += ShownNub(item);
                drawn.Add(slot + "x" + ShownNub(item));
            }
            Assert.Equal(expected, Parts());
            // The two items of one box never share both slot and count.
            Assert.NotEqual(drawn[0], drawn[1]);
            kinds.UnionWith(drawn);
        }
        Assert.Equal("0", TextOf("Bt_Box1/Tip1"));
        Assert.Equal(0, Save.GeneralBoxNub + Save.GoodBoxNub);
        // mod, enj, pai1, pai2, tire1, tire2, tire3 into CurBody0 (mod), 1 (enj), 2 (tire), 3 (pai).
        Assert.Equal(new[] { "0x1", "1x1", "2x1", "2x2", "2x3", "3x1", "3x2" }, kinds.OrderBy(k => k));
    }

    static int ShownNub(int item)
    {
        // Drops the first character of the item's label and parses the rest as the count.
        return int.Parse(TextOf("UiOpenBox(Clone)/Root/Item" + item + "/Text").Substring(1));
    }

    static int[] Parts()
    {
        return new[] { Save.CurBody0, Save.CurBody1, Save.CurBody2, Save.CurBody3 };
    }

    static void SetParts(int body, int engine, int tires, int plates)
    {
        Save.CurBody0 = body;
        Save.CurBody1 = engine;
        Save.CurBody2 = tires;
        Save.CurBody3 = plates;
    }
}
