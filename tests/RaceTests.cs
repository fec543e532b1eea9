/*
 * Plays races end to end from the menu. Race sets the level in the live save, fixes the random
 * seed, presses Begin, passes the guide and waits out the slide-in and the countdown. Finishes,
 * coin pickups and pad or box hits are made with Host.Trigger on named colliders under MapManager,
 * and leaving a piece with Host.Leave; Ai(i) builds an opponent's path from its live name. Tests
 * then read the result screens, the save and the car's transform. Step measures speed as z
 * distance per tenth of a second, so a boost is compared against a plain step taken before it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RaceTests : GameTest
{
    // From the menu through the loading, the guide, the slide-in and the count of three: the race
    // runs. The fixed draw gives two opponents of different cars (AiCar1, AiCar2).
    static void Race(int caseIndex = 1)
    {
        Save.CaseIndex = caseIndex;
        UnityEngine.Random.InitState(1);
        Host.Click("Bt_Begin");
        // Three seconds cover the loading and the guide's button delay: the button is hidden at
        // 1.8 s after Begin and there by 2.2 s.
        Host.Run(3);
        Host.Click("Bt_Ok");
        // 5.1 seconds cover the roughly 2.1-second slide-in and the count of three.
        Host.Run(5.1f);
    }

    // The opponent's path, for the host's triggers.
    static string Ai(int i)
    {
        // Opponents are looked up through the manager's list, because their object names come from
        // the draw.
        return "AiManager/" + AiManager.Self.AiCarList[i].name;
    }

    [Fact]
    public void BeginLoadsTheLevelShowsTheGuideThenTheCarSlidesInCountsThreeAndDrives()
    {
        Launch();
        Host.Click("Bt_Begin");
        Assert.True(Shown("UiLoading(Clone)"));
        Host.Run(1);
        Assert.False(Shown("UiLoading(Clone)"));
        Assert.True(Shown("MapManager/1/L#90/In"));
        Assert.True(Shown("MapManager/4/End"));
        Assert.True(Shown("MapManager/Obs#Jinbi(Clone)/Coin"));
        Assert.Equal(2, Host.Find("AiManager").transform.childCount);
        Assert.True(Shown("UiGuide(Clone)"));
        Host.Run(0.8f);
        Assert.False(Shown("UiGuide(Clone)/Root/Bt_Ok"));
        Host.Run(0.4f);
        Host.Click("UiGuide(Clone)/Root/Bt_Ok");
        Assert.True(Shown("UiGame(Clone)"));
        Transform car = PeopleController.Self.transform;
        // The car starts behind the line, slides in to z 0.855 over about 2.1 s, and holds there
        // while the count shows 3 and then 2.
        Assert.True(car.position.z < 0);
        Host.Run(2.1f);
        Assert.Equal(0.855f, car.position.z, 3);
        Assert.Equal("3", TextOf("UiGame(Clone)/Nub"));
        Host.Run(1);
        Assert.Equal("2", TextOf("UiGame(Clone)/Nub"));
        Assert.Equal(0.855f, car.position.z, 3);
        Host.Run(2.5f);
        Assert.True(car.position.z > 1.2f);
        // The Guide key is set after the first race, which is why later races skip the guide.
        Assert.Equal(1, PlayerPrefs.GetInt("Guide"));
    }

    [Fact]
    public void ALaterRaceSkipsTheGuideAndLeavesNothingOfTheFirstMap()
    {
        Launch();
        Race();
        Host.Trigger(Ai(0), "MapManager/4/End");
        // An opponent finishing first brings up the lose screen 4.1 s later.
        Host.Run(4.1f);
        Host.Click("UiEndLose(Clone)/Root/Bt_Get");
        Host.Run(1);
        Host.Click("Bt_Begin");
        Host.Run(1);
        Assert.False(Shown("UiGuide(Clone)"));
        Assert.True(Shown("UiGame(Clone)"));
        // Five pieces, the coin and a decoration; two opponents.
        Assert.Equal(7, Host.Find("MapManager").transform.childCount);
        Assert.Equal(2, Host.Find("AiManager").transform.childCount);
    }

    [Fact]
    public void LevelTwoPieceValuesAddUpToTheMapLengthAndItsSavedJiaSuIsASpeedPad()
    {
        Launch();
        Save.CaseIndex = 2;
        Host.Click("Bt_Begin");
        Host.Run(1);
        var values = PeopleController.Self.CollisionListDic;
        Assert.Equal(7, MapManager.Self.MainMapNub);
        // The values of all pieces but End add up to MainMapNub, 7 on level 2, while End alone
        // counts 30.
        Assert.Equal(MapManager.Self.MainMapNub, values.Where(v => v.Key != "End").Sum(v => v.Value));
        Assert.Equal(30, values["End"]);
        Assert.True(Shown("MapManager/Obs#JiaSu(Clone)/JiaSu"));
    }

    [Fact]
    public void LevelElevenLoadsFromTheSecondBank()
    {
        Launch();
        Save.CaseIndex = 11;
        Host.Click("Bt_Begin");
        Host.Run(1);
        Assert.True(Shown("MapManager/3/L#180/In"));
        Assert.True(Shown("MapManager/4/End"));
        // The guide still shows, because this is the first race on this device.
        Assert.True(Shown("UiGuide(Clone)"));
    }

    [Fact]
    public void SteeringInACurveMovesProgressAndRankingAndAFirstFinishWinsFourSecondsLater()
    {
        Launch();
        Race();
        Transform car = PeopleController.Self.transform;
        Vector3 centre = Host.Find("MapManager/1/L#90/Center1").transform.position;
        // The radius is measured before turning, so staying on it proves the car follows an arc
        // around Center1.
        float radius = Vector3.Distance(car.position, centre);
        Host.Trigger("PeopleController", "MapManager/1/L#90/In");
        Host.Down("UiGame(Clone)/Bt_Left");
        Host.Run(1);
        Host.Up("UiGame(Clone)/Bt_Left");
        Assert.Equal(radius, Vector3.Distance(car.position, centre), 2);
        // A heading between 270 and 330 means the car turned left by 30 to 90 degrees within the
        // second.
        Assert.InRange(car.eulerAngles.y, 270, 330);

        Host.Leave("PeopleController", "MapManager/0");
        // Leaving piece 0 fills the progress bar to one sixth and puts the player first in the
        // ranking.
        Assert.Equal(1f / 6, Host.Find("RoadSilderCenter").GetComponent<Image>().fillAmount, 3);
        Assert.Equal("1." + Save.Name, TextOf("UiGame(Clone)/Body0/Text"));

        Host.Trigger("PeopleController", "MapManager/4/End");
        Host.Run(3.9f);
        Assert.False(Shown("UiEnding(Clone)"));
        Host.Run(0.2f);
        // The win screen appears between 3.9 and 4.1 seconds after the player finishes first.
        Assert.True(Shown("UiEnding(Clone)"));
        Assert.False(Shown("UiEndLose(Clone)"));
    }

    [Fact]
    public void WithoutItsSideButtonHeldTheCarGoesStraightThroughACurve()
    {
        Launch();
        Race();
        Transform car = PeopleController.Self.transform;
        Host.Trigger("PeopleController", "MapManager/1/L#90/In");
        Host.Run(0.5f);
        Host.Down("UiGame(Clone)/Bt_Right");
        Host.Run(0.5f);
        Host.Up("UiGame(Clone)/Bt_Right");
        // In a left curve the right button does nothing: x and heading stay at 0 while the car
        // keeps going forward.
        Assert.Equal(0, car.position.x, 3);
        Assert.Equal(0, car.eulerAngles.y, 3);
        Assert.True(car.position.z > 1.5f);
    }

    [Fact]
    public void AnOpponentFirstAndThePlayerThirdLosesEachLaterFinisherGainingTenLess()
    {
        Launch();
        Race();
        Host.Trigger(Ai(0), "MapManager/4/End");
        Host.Trigger(Ai(1), "MapManager/4/End");
        Host.Trigger("PeopleController", "MapManager/4/End");
        Assert.Equal("1." + AiManager.Self.AiCarList[0].AiName, TextOf("UiGame(Clone)/Body0/Text"));
        Assert.Equal("2." + AiManager.Self.AiCarList[1].AiName, TextOf("UiGame(Clone)/Body1/Text"));
        Assert.Equal("3." + Save.Name, TextOf("UiGame(Clone)/Body2/Text"));
        // Finishing third leaves the player's CurNub at 10.
        Assert.Equal(10, PeopleController.Self.CurNub);
        Host.Run(4.1f);
        Assert.True(Shown("UiEndLose(Clone)"));
        Assert.False(Shown("UiEnding(Clone)"));
    }

    [Fact]
    public void WinScreenGetClaimsTheCoinsAndABoxAndMovesToTheNextLevel()
    {
        Launch();
        Race();
        Host.Trigger("PeopleController", "MapManager/4/End");
        Host.Run(4.1f);
        Assert.Equal(Save.Name, TextOf("UiEnding(Clone)/Root/Rank0/Text"));
        // A level-1 win shows 50 coins.
        Assert.Equal("50", TextOf("UiEnding(Clone)/Root/CoinRoot/Money"));
        Host.Click("UiEnding(Clone)/Root/Bt_Get");
        // A second tap while the screen shrinks claims nothing more.
        Host.Run(0.1f);
        Host.Click("UiEnding(Clone)/Root/Bt_Get");
        Host.Run(1);
        Assert.Equal(50, Save.Coin);
        Assert.Equal(1, Save.GeneralBoxNub + Save.GoodBoxNub);
        // Claiming moves the save to the next level, from 1 to 2.
        Assert.Equal(2, Save.CaseIndex);
        Assert.Equal("当前关卡:2", TextOf("Bg_Case/Lb_Case"));
        Assert.True(Shown("UiGameBegin(Clone)"));
    }

    [Fact]
    public void WinScreenDoubleWithAWatchedVideoGivesTwiceTheCoinsAndTwoBoxes()
    {
        Launch();
        VideosOn();
        Race();
        Host.Trigger("PeopleController", "MapManager/4/End");
        Host.Run(4.1f);
        Host.Click("UiEnding(Clone)/Root/Bt_Double");
        // The second tap is made before the video answers; nothing is paid until the success
        // message.
        Host.Click("UiEnding(Clone)/Root/Bt_Double");
        Assert.Equal(0, Save.Coin);
        Host.Send("SdkManager", "OnRewardADSuccess", null);
        Host.Run(1);
        // 100 coins is twice the 50 of a plain claim, and two boxes instead of one.
        Assert.Equal(100, Save.Coin);
        Assert.Equal(2, Save.GeneralBoxNub + Save.GoodBoxNub);
        Assert.Equal(2, Save.CaseIndex);
        Assert.Equal("当前关卡:2", TextOf("Bg_Case/Lb_Case"));
    }

    [Fact]
    public void LoseScreenGetPaysThePickedCoinsTimesTheLevelAndKeepsTheLevel()
    {
        Launch();
        Race(4);
        Host.Trigger("PeopleController", "MapManager/Obs#Jinbi(Clone)/Coin");
        Host.Trigger(Ai(0), "MapManager/3/End");
        Host.Run(4.1f);
        // One coin picked on level 4 shows 1 × 4 = 4.
        Assert.Equal("4", TextOf("UiEndLose(Clone)/Root/Lb_Coin"));
        Host.Click("UiEndLose(Clone)/Root/Bt_Get");
        Host.Run(0.1f);
        Host.Click("UiEndLose(Clone)/Root/Bt_Get");
        Host.Run(1);
        Assert.Equal(4, Save.Coin);
        // Losing keeps the save on level 4.
        Assert.Equal(4, Save.CaseIndex);
        Assert.True(Shown("UiGameBegin(Clone)"));
    }

    [Fact]
    public void ARestartPutsEachOpponentOnItsOwnSlotAndCountsAFinishersProgressAgain()
    {
        Launch();
        Race();
        Host.Trigger(Ai(0), "MapManager/4/End");
        AiManager.Self.SetAiCarPos();
        // Repositioning puts each opponent on its own start position, even after one has finished.
        Assert.NotEqual(AiManager.Self.AiCarList[0].transform.localPosition, AiManager.Self.AiCarList[1].transform.localPosition);
        AiManager.Self.SetAiStartAni();
        Host.Run(3.1f);
        Host.Leave(Ai(0), "MapManager/0");
        // After the restart the finished opponent counts progress again when it leaves piece 0.
        Assert.True(AiManager.Self.AiCarList[0].CurNub > 0);
    }

    // How far the car goes in the next tenth of a second.
    static float Step()
    {
        // Only z is measured, so this holds while the car drives straight along z.
        float z = PeopleController.Self.transform.position.z;
        Host.Run(0.1f);
        return PeopleController.Self.transform.position.z - z;
    }

    [Fact]
    public void ASpeedPadBoostsTheCarForAMoment()
    {
        Launch();
        Race(2);
        float plain = Step();
        Host.Trigger("PeopleController", "MapManager/Obs#JiaSu(Clone)/JiaSu");
        // The pad makes the next tenth of a second more than 20 % longer.
        Assert.True(Step() > plain * 1.2f);
        Host.Run(1);
        // One second later the speed is back to the plain step within 0.001.
        Assert.Equal(plain, Step(), 3);
    }

    [Fact]
    public void ABoxIsUsedUpForAnEffectThatWearsOff()
    {
        Launch();
        Race(11);
        Transform car = PeopleController.Self.transform;
        float plain = Step();
        Host.Trigger("PeopleController", "MapManager/Obs#Body(Clone)/Box");
        // The box disappears as soon as it is touched.
        Assert.False(Shown("MapManager/Obs#Body(Clone)/Box"));
        Host.Run(1);
        // The drawn effect shows either as a changed scale or as a faster step.
        Assert.True(car.localScale.x != 1 || Step() > plain * 1.2f);
        Host.Run(6);
        Assert.Equal(1, car.localScale.x, 3);
        // Six seconds later both scale and speed are back to normal.
        Assert.Equal(plain, Step(), 3);
    }

    [Fact]
    public void ABoxStillTakesEffectInTheRaceAfterOneWhoseEndCutAnEffectShort()
    {
        Launch();
        Race(11);
        // This draw makes the car smaller for 5 s, longer than the 4 s to the end screen.
        UnityEngine.Random.InitState(2);
        Host.Trigger("PeopleController", "MapManager/Obs#Body(Clone)/Box");
        Host.Trigger("PeopleController", "MapManager/4/End");
        Host.Run(4.1f);
        Host.Click("UiEnding(Clone)/Root/Bt_Get");
        // The win moved the save to level 12, so it is set back to 11 for the same map.
        Save.CaseIndex = 11;
        Host.Click("Bt_Begin");
        // 6.1 seconds cover the loading, the slide-in and the count; the guide is already skipped.
        Host.Run(6.1f);
        Transform car = PeopleController.Self.transform;
        float plain = Step();
        Host.Trigger("PeopleController", "MapManager/Obs#Body(Clone)/Box");
        Host.Run(1);
        // The new box still takes effect even though the last race ended with an effect still
        // running.
        Assert.True(car.localScale.x != 1 || Step() > plain * 1.2f);
    }
}
