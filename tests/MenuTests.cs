/*
 * Each test launches the Game scene and acts on the menu through clicks, held buttons, sent
 * platform messages or direct edits of the live save, then reads labels, PlayerPrefs keys and the
 * save back. Restart and RelaunchHoursLater quit and reset the host on the same directory, so
 * PlayerPrefs and the stored PlayerConfig carry over to the next launch. RelaunchHoursLater also
 * rewrites the stored LeaveTime to fake time spent away. Anything that plays a rewarded video
 * needs VideosOn first.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu's own jobs: save and restore, sound switch, turning the showcase car, daily sign-in,
/// the fly box and the prize wheel.
/// </summary>
public class MenuTests : GameTest
{
    [Fact]
    public void PauseAndQuitSaveTheProgressThatTheNextLaunchShows()
    {
        Launch();
        Save.Coin = 300;
        Save.GeneralBoxNub = 2;
        // Pausing alone writes the live save to the PlayerConfig key, which the parse below proves
        // with 300 coins.
        Host.Pause();
        var paused = new UsePlayConfig();
        paused.Unserialized(PlayerPrefs.GetString("PlayerConfig"));
        Assert.Equal(300, paused.Coin);
        Host.Resume();
        Save.Coin = 500;
        Save.CaseIndex = 7;
        // Quitting saves too: the coins and level set after the pause show after the restart, and
        // the box count of 2 saved earlier is kept.
        Restart();
        Assert.Equal("500", TextOf("Coin_Root/Text"));
        Assert.Equal("当前关卡:7", TextOf("Bg_Case/Lb_Case"));
        Assert.Equal("2", TextOf("Bt_Box1/Tip1"));
    }

    [Fact]
    public void SoundSwitchIsRememberedAfterARestart()
    {
        Launch();
        // Sound starts on, so only the close button is shown.
        Assert.False(Shown("Bt_OpenSound"));
        Host.Click("Bt_CloseSound");
        Assert.True(Shown("Bt_OpenSound"));
        Assert.False(Shown("Bt_CloseSound"));
        // The SoundSwtich key holds 1 while sound is off and 0 while it is on.
        Assert.Equal(1, PlayerPrefs.GetInt("SoundSwtich"));
        Restart();
        Assert.True(Shown("Bt_OpenSound"));
        Assert.False(Shown("Bt_CloseSound"));
        // After the restart the remembered switch keeps the menu music from playing.
        Assert.False(MenuMusic().isPlaying);
        Host.Click("Bt_OpenSound");
        Assert.True(Shown("Bt_CloseSound"));
        Assert.Equal(0, PlayerPrefs.GetInt("SoundSwtich"));
        Assert.True(MenuMusic().isPlaying);
    }

    [Fact]
    public void ShowcaseCarTurnsWhileASideButtonIsHeldAndStopsOnRelease()
    {
        Launch();
        Transform car = GameManager.Self.CurCar.transform;
        float start = car.eulerAngles.y;
        Host.Down("Bt_RightCar");
        Host.Run(0.5f);
        Host.Up("Bt_RightCar");
        float turned = car.eulerAngles.y;
        // Half a second held turns the car 26 degrees either way, about 52 degrees a second.
        Assert.Equal(26, Math.Abs(Turn(start, turned)), 2);
        Host.Run(0.5f);
        // Releasing the button stops the turn at once; half a second later the heading has not
        // moved.
        Assert.Equal(turned, car.eulerAngles.y, 2);
        Host.Down("Bt_LeftCar");
        Host.Run(0.5f);
        Host.Up("Bt_LeftCar");
        // Holding the other side for the same time turns it back to the starting heading.
        Assert.Equal(0, Turn(start, car.eulerAngles.y), 2);
    }

    [Fact]
    public void SignInPaysTheDayOnceAndTheClaimButtonIsGone()
    {
        Launch();
        Host.Click("Bt_Qiandao");
        Assert.Equal("第1天", TextOf("UiSign(Clone)/Root/Lb_Day"));
        Assert.Equal("100", TextOf("UiSign(Clone)/Root/Lb_Coin"));
        Host.Click("Bt_Get");
        Assert.Equal(100, Save.Coin);
        Assert.Equal(1, PlayerPrefs.GetInt("HasSignDay"));
        // The claim button goes away after one claim, and reopening the panel does not bring it
        // back or pay again.
        Assert.False(Shown("Bt_Get"));
        Host.Click("UiSign(Clone)/Root/Bt_Close");
        Host.Run(1);
        Host.Click("Bt_Qiandao");
        Assert.False(Shown("Bt_Get"));
        Assert.Equal(100, Save.Coin);
        Assert.Equal("100", TextOf("Coin_Root/Text"));
    }

    [Fact]
    public void NextDayComesAfterEightHoursAwayOnlyWhenTodayWasClaimed()
    {
        Launch();
        // Nine hours away without a claim leaves the day at 1.
        RelaunchHoursLater(9);
        Assert.Equal(1, PlayerPrefs.GetInt("SignDay"));
        Host.Click("Bt_Qiandao");
        Host.Click("Bt_Get");
        // After a claim, seven hours away is not enough for the next day.
        RelaunchHoursLater(7);
        Assert.Equal(1, PlayerPrefs.GetInt("SignDay"));
        // PlayCount is planted so the test can see the new day delete it.
        PlayerPrefs.SetInt("PlayCount", 1);
        RelaunchHoursLater(9);
        Assert.Equal(2, PlayerPrefs.GetInt("SignDay"));
        Assert.False(PlayerPrefs.HasKey("PlayCount"));
        Host.Click("Bt_Qiandao");
        Assert.Equal("第2天", TextOf("UiSign(Clone)/Root/Lb_Day"));
        Host.Click("Bt_Get");
        // 300 coins is the 100 from day 1 plus 200 from day 2.
        Assert.Equal(300, Save.Coin);
    }

    [Fact]
    public void FlyBoxVideoGivesAGoodBoxAndACooldown()
    {
        Launch();
        Save.CaseIndex = 4;
        Host.Quit();
        Host.Reset(Dir);
        // Quitting stores level 4, and this launch goes through Loading so the videos can be
        // turned on before the menu appears.
        Launch("Loading");
        VideosOn();
        Host.Run(6);
        Host.Click("FlyBox");
        Assert.True(Shown("UiFlyBox(Clone)/Root"));
        Host.Click("Bt_Double");
        // The reward message answers the video started by Bt_Double: one good box, a 120-second
        // cooldown and a hidden fly box.
        Host.Send("SdkManager", "OnRewardADSuccess", null);
        Assert.Equal(1, Save.GoodBoxNub);
        Assert.Equal("1", TextOf("Bt_Box2/Tip1"));
        Assert.Equal(120, Save.FlyBoxTime);
        Assert.False(Shown("FlyBox"));
        Host.Run(1);
        Assert.False(Shown("UiFlyBox(Clone)"));
        // 1 + 119 seconds is the full 120-second cooldown, after which the box flies again.
        Host.Run(119);
        Assert.True(Shown("FlyBox"));
    }

    [Fact]
    public void FlyBoxStaysHiddenWithoutVideosAtLevelThreeOrInItsCooldown()
    {
        Launch();
        Save.CaseIndex = 4;
        // Each ReshowMenu re-evaluates the box: it is hidden without videos even at level 4,
        // hidden at level 3 with videos, hidden while FlyBoxTime is 50, and shown once it is 0.
        ReshowMenu();
        Assert.False(Shown("FlyBox"));
        VideosOn();
        Save.CaseIndex = 3;
        ReshowMenu();
        Assert.False(Shown("FlyBox"));
        Save.CaseIndex = 4;
        Save.FlyBoxTime = 50;
        ReshowMenu();
        Assert.False(Shown("FlyBox"));
        Save.FlyBoxTime = 0;
        ReshowMenu();
        Assert.True(Shown("FlyBox"));
    }

    [Fact]
    public void PrizeWheelSpinsFreeOnceThenNeedsAVideoAndPaysTheSlotsCoins()
    {
        Launch();
        VideosOn();
        Host.Click("Bt_TurnTable");
        Transform wheel = Host.Find("TableRoot").transform;
        Host.Click("Bt_Play");
        // The close button is hidden while the wheel turns and comes back once the spin has paid.
        Assert.False(Shown("UiTurnTable(Clone)/Root/Bt_Close"));
        Host.Run(3);
        // The slot is counted from the wheel's z angle in 45-degree steps, going back from 360: z
        // = 90 gives (360 - 90) / 45 = 6, and % 8 maps 360 itself back to slot 0.
        int slot = Mathf.RoundToInt((360 - wheel.eulerAngles.z) / 45) % 8;
        Assert.Contains(slot, new[] { 1, 3, 5, 6, 7 });
        // The slot's coins are taken from this eight-entry table by index; slot 6, for example,
        // pays 600.
        Assert.Equal(new[] { 1800, 180, 3600, 300, 7200, 480, 600, 900 }[slot], Save.Coin);
        Assert.Equal(Save.Coin.ToString(), TextOf("TableRoot/Item" + slot + "/Text"));
        Assert.Equal(1, PlayerPrefs.GetInt("PlayCount"));
        Assert.True(Shown("UiTurnTable(Clone)/Root/Bt_Close"));
        Host.Click("Bt_Play");
        Host.Run(3);
        // A second spin without a video does not play, so PlayCount stays at 1.
        Assert.Equal(1, PlayerPrefs.GetInt("PlayCount"));
        Host.Send("SdkManager", "OnRewardADFailed", null);
        // A failed video shows the tip text, and the close button stays usable.
        Assert.Equal("广告播放失败", TextOf("UiTip(Clone)/Root/Text"));
        Assert.True(Shown("UiTurnTable(Clone)/Root/Bt_Close"));
        Host.Click("Bt_Play");
        Host.Send("SdkManager", "OnRewardADSuccess", null);
        Host.Run(3);
        // After a successful video the spin runs and PlayCount rises to 2.
        Assert.Equal(2, PlayerPrefs.GetInt("PlayCount"));
    }

    // Closing the car list shows the menu again.
    static void ReshowMenu()
    {
        // Opening and closing the car list rebuilds the menu, so save values changed directly take
        // effect.
        Host.Click("Bt_Change");
        Host.Click("UiChangeCar(Clone)/Root/Bt_Close");
        Host.Run(1);
    }

    // Degrees from one heading to another, -180..180.
    static float Turn(float from, float to)
    {
        // Adding 540 keeps the dividend positive, because C# % keeps the sign of the left operand.
        // For example, from 350 to 10: -340 % 360 = -340, plus 540 gives 200, % 360 gives 200,
        // minus 180 gives 20.
        return ((to - from) % 360 + 540) % 360 - 180;
    }

    static AudioSource MenuMusic()
    {
        Transform sound = Host.Find("SoundHelper").transform;
        for (int i = 0; i < sound.childCount; i++)
        {
            AudioSource source = sound.GetChild(i).GetComponent<AudioSource>();
            // The menu track is the SoundHelper child whose clip is named inmenu; throwing when
            // none is found fails the test with a clear message.
            if (source.clip != null && source.clip.name == "inmenu")
            {
                return source;
            }
        }
        throw new InvalidOperationException("no menu music");
    }

    // Quits, and the next launch comes this many hours after the save's stamp.
    void RelaunchHoursLater(int hours)
    {
        Host.Quit();
        var save = new UsePlayConfig();
        save.Unserialized(PlayerPrefs.GetString("PlayerConfig"));
        // The stamp is moved back by hours × 3600 seconds, for example 32400 for nine hours.
        save.LeaveTime = (ConfigManager.GetTimeStamp() - hours * 3600).ToString();
        // It is written back before the reset, so the next launch reads the altered stamp.
        PlayerPrefs.SetString("PlayerConfig", save.Serialized().ToString());
        Host.Reset(Dir);
        Launch();
    }
}
