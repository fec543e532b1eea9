/*
 * Checks the platform bridge, the event bus, the sound player and two small scene helpers.
 * Platform tests point SdkManager.Self.SwitchServer at a local SwitchServer and send InitUM,
 * InitAD and reward messages through Host.Send. They then pump frames with RunUntil until the
 * switch answer has reached GameManager.SwitchSign. SwitchServer serves on a background task, so
 * its request list is locked and every wait is capped at ten seconds of real time. Sound tests
 * look at the AudioSource clones under SoundHelper: the single looping one is the music track, and
 * the others are effect tracks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlatformTests : GameTest
{
    // The video switch server on this machine: answers every request with Reply and keeps the
    // requests' path and query.
    sealed class SwitchServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly List<string> Requests = new List<string>();
        public readonly string Url;
        public string Reply;

        public SwitchServer(string reply)
        {
            Reply = reply;
            // Binding to port 0 lets the operating system pick a free port, which is read and
            // released so HttpListener can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            // Serving runs on the thread pool, so the constructor returns while requests are
            // answered in the background.
            Task.Run(Answer);
        }

        void Answer()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // GetContext blocks until a request comes. Dispose's Close makes it throw, and
                    // the catch ends the loop.
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                // The test thread reads Requests while this task adds to it.
                lock (Requests)
                {
                    Requests.Add(context.Request.Url.PathAndQuery);
                }
                // Reply is read for each request, so a test can change the answer between
                // requests.
                byte[] body = Encoding.UTF8.GetBytes(Reply);
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    // Runs frames until the condition holds, for at most ten seconds of real time.
    static void RunUntil(Func<bool> done)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done())
        {
            // Fails the test rather than hanging once ten seconds have passed.
            Assert.True(clock.Elapsed < TimeSpan.FromSeconds(10), "timed out");
            Host.Frame();
            // The short sleep gives the server task and the reply time to arrive between frames.
            Thread.Sleep(1);
        }
    }

    // Videos on, as the platform's start message turns them on, with the switch answered.
    static void VideosOn(SwitchServer server)
    {
        SdkManager.Self.SwitchServer = server.Url;
        // The message fields are separated by @: key, channel, video flag, sp and version, as the
        // start-message test's asserts show; a third field of 1 turns videos on.
        Host.Send("SdkManager", "InitUM", "key@4399@1@sp@1.0");
        RunUntil(() => GameManager.Self.SwitchSign);
    }

    // The music and effect tracks the sound player made from its template.
    static List<AudioSource> Sources()
    {
        Transform helper = Host.Find("SoundHelper").transform;
        var list = new List<AudioSource>();
        for (int i = 0; i < helper.childCount; i++)
        {
            if (helper.GetChild(i).name == "sourceAudio(Clone)")
            {
                list.Add(helper.GetChild(i).GetComponent<AudioSource>());
            }
        }
        return list;
    }

    static AudioSource Music()
    {
        return Sources().Single(s => s.loop);
    }

    // Shows the fly box on the menu (level over 3, the cooldown running out) and opens it.
    static void OpenFlyBox()
    {
        Save.CaseIndex = 4;
        Save.FlyBoxTime = 1;
        Host.Run(1.1f);
        Host.Click("FlyBox");
        Host.Run(0.5f);
    }

    [Fact]
    public void StartMessageSetsChannelVideosAndTheSwitchFromTheServer()
    {
        var logs = new List<string>();
        Application.LogCallback log = (text, stack, type) => logs.Add(text);
        Launch();
        using (var server = new SwitchServer("1#ok"))
        {
            SdkManager.Self.SwitchServer = server.Url;
            // The hook is attached only around the send, so it captures just what the start
            // message logs synchronously.
            Application.logMessageReceived += log;
            Host.Send("SdkManager", "InitUM", "appkey@oppo@1@sp9@2.3");
            Application.logMessageReceived -= log;
            Assert.Equal("oppo", SdkManager.Self.CurChannel);
            Assert.True(SdkManager.Self.isneedplaymv);
            Assert.Contains("Umeng.Analytics.StartWithAppKeyAndChannelId(appkey, oppo)", logs);
            // The switch is still off right after the send, because the server's answer only
            // arrives over later frames.
            Assert.False(GameManager.Self.SwitchSign);
            RunUntil(() => GameManager.Self.SwitchSign);
            string request = Assert.Single(server.Requests);
            Assert.StartsWith("/game/api/showatvt?id=", request);
            // The request carries the message's sp and version fields as query parameters.
            Assert.Contains("&sp=sp9&ver=2.3", request);
        }
    }

    [Fact]
    public void StartMessageInLoadingShowsTheChannelsNoticeAndKeepsTheSwitchForTheGame()
    {
        Host.LoadScene("Loading");
        using (var server = new SwitchServer("1"))
        {
            SdkManager.Self.SwitchServer = server.Url;
            Host.Send("SdkManager", "InitUM", "key@oppo@1@sp@1.0");
            Stopwatch clock = Stopwatch.StartNew();
            // Only the Loading scene is running, so this waits on the server itself rather than on
            // GameManager.
            while (server.Requests.Count == 0 && clock.Elapsed < TimeSpan.FromSeconds(10))
            {
                Thread.Sleep(10);
            }
            // The reply is in before the Game scene and its GameManager exist.
            Thread.Sleep(200);
            Host.Run(1.5f);
            // With the oppo channel the notice uses the heath sprite; without a start message the
            // launch test shows heath4399.
            Assert.Equal("heath", Host.Find("LoadingScene/Heath").GetComponent<Image>().sprite.name);
            Host.Run(5);
        }
        Assert.True(Shown("UiGameBegin(Clone)"));
        // The switch answered during Loading is still on once the Game scene has loaded.
        Assert.True(GameManager.Self.SwitchSign);
    }

    [Fact]
    public void SwitchReplyZeroTurnsItOffAndAFailedRequestLeavesIt()
    {
        Launch();
        using (var server = new SwitchServer("1"))
        {
            VideosOn(server);
            server.Reply = "0#1";
            Host.Send("SdkManager", "InitUM", "key@4399@0@sp@1.0");
            // A video flag of 0 in the message turns isneedplaymv off at once, and the reply 0#1
            // later turns the switch off.
            Assert.False(SdkManager.Self.isneedplaymv);
            RunUntil(() => !GameManager.Self.SwitchSign);
            server.Reply = "1";
            VideosOn(server);
        }
        // The server is closed now, so this request fails.
        Host.Send("SdkManager", "InitUM", "key@4399@1@sp@1.0");
        RunUntil(() => Errors.Count > 0);
        Assert.True(GameManager.Self.SwitchSign);
        // The failure logs exactly one error and leaves the switch on. The error is cleared so
        // Dispose's empty-errors check passes.
        Assert.Single(Errors);
        Errors.Clear();
    }

    [Fact]
    public void AVideoMutesTheSoundAndItsAnswerComesOnceWhileSoundSwitchedOffStaysOff()
    {
        Launch();
        using (var server = new SwitchServer("1"))
        {
            VideosOn(server);
        }
        OpenFlyBox();
        // Before the platform's ad class is known no video is asked for: it fails at once.
        Host.Click("Bt_Double");
        Assert.Equal("广告播放失败", TextOf("UiTip(Clone)/Root/Text"));
        // A video that was never asked for leaves the music alone.
        Assert.True(Music().isPlaying);
        Host.Run(3);
        Host.Send("SdkManager", "InitAD", "com.game.Ad");
        Host.Click("Bt_Double");
        // Asking for a video pauses the music and silences it.
        Assert.False(Music().isPlaying);
        Assert.Equal(0, Music().volume);
        Host.Send("SdkManager", "OnRewardADFailed", null);
        Assert.Equal("广告播放失败", TextOf("UiTip(Clone)/Root/Text"));
        Assert.Equal(0, Save.GoodBoxNub);
        // The failure answer restores both play and volume.
        Assert.True(Music().isPlaying);
        Assert.Equal(1, Music().volume);
        Host.Run(3);
        Host.Send("SdkManager", "OnRewardADSuccess", null);
        // A success arriving after the failure has already answered is ignored: no box and no tip.
        Assert.Equal(0, Save.GoodBoxNub);
        Assert.False(Shown("UiTip(Clone)/Root/Text"));

        Host.Click("Bt_CloseSound");
        Host.Click("Bt_Double");
        Host.Send("SdkManager", "OnRewardADSuccess", null);
        // With sound switched off the video still pays, and the music stays paused and silent
        // afterwards.
        Assert.Equal(1, Save.GoodBoxNub);
        Assert.False(Music().isPlaying);
        Assert.Equal(0, Music().volume);
    }

    [Fact]
    public void EventBusRunsAKeysListenersInOrderUntilCleared()
    {
        var heard = new List<string>();
        // The bus is used straight from its singleton, with no scene launched.
        EventManage bus = BaseManage<EventManage>.Self;
        bus.AddEventListener((EventKey)1, arg => heard.Add("a" + arg));
        bus.AddEventListener((EventKey)1, arg => heard.Add("b" + arg));
        bus.InvokeEvent((EventKey)1, 7);
        // The default key has no listeners here, so nothing is heard.
        bus.InvokeEvent(default(EventKey), 8);
        bus.clearEventListener((EventKey)1);
        bus.InvokeEvent((EventKey)1, 9);
        // Only the first invoke is heard, by both listeners in the order they were added; after
        // clearing, key 1 runs nothing.
        Assert.Equal(new[] { "a7", "b7" }, heard);
    }

    [Fact]
    public void MusicLoopsOnOneTrackAndEffectsReuseIdleTracks()
    {
        Launch();
        AudioSource music = Music();
        Assert.Equal("inmenu", music.clip.name);
        Assert.True(music.isPlaying);
        music.Pause();
        // Asking for the clip already loaded does not resume the paused music.
        SoundHelper.Self.PlaySound("inmenu", 1);
        Assert.False(music.isPlaying);
        SoundHelper.Self.PlaySound("ingame", 1);
        // A different clip reuses the same looping source instead of making a new one.
        Assert.Same(music, Music());
        Assert.Equal("ingame", music.clip.name);
        Assert.True(music.isPlaying);

        SoundHelper.Self.PlaySound("getcoin", 3);
        // The effect gets a second, non-looping source.
        AudioSource effect = Sources().Single(s => !s.loop);
        Assert.True(effect.enabled && effect.isPlaying);
        Assert.Equal("getcoin", effect.clip.name);
        Host.Run(0.2f);
        // Once its clip has ended the effect source is disabled.
        Assert.False(effect.enabled);
        SoundHelper.Self.PlaySound("speedup", 3);
        Assert.Equal(2, Sources().Count);
        // The next effect reuses that idle source, so there are still only two.
        Assert.Equal("speedup", effect.clip.name);
        Assert.True(effect.enabled);
    }

    [Fact]
    public void NewTracksAndTheSwitchBackTakeTheSetVolumes()
    {
        Launch();
        SoundHelper.Self.SoundValBack = 0.5f;
        SoundHelper.Self.SoundValOther = 0.5f;
        SoundHelper.Self.PlaySound("ingame", 1, 0.5f);
        // The volume is the set level times the call's argument: 0.5 × 0.5 = 0.25.
        Assert.Equal(0.25f, Music().volume);
        SoundHelper.Self.SetBackSound(false);
        SoundHelper.Self.SetBackSound(true);
        // Switching back on applies SoundValBack alone, 0.5, not the 0.25 of the last call.
        Assert.Equal(0.5f, Music().volume);
        SoundHelper.Self.PlaySound("getcoin", 3, 0.5f);
        Assert.Equal(0.25f, Sources().Single(s => !s.loop).volume);
    }

    [Fact]
    public void SoundSwitchesPauseAndMuteMusicAndStopNewEffects()
    {
        Launch();
        AudioSource music = Music();
        SoundHelper.Self.SetBackSound(false);
        Assert.False(music.isPlaying);
        Assert.Equal(0, music.volume);
        SoundHelper.Self.PlaySound("ingame", 1);
        // While the back sound is off, a request for another music clip is ignored.
        Assert.Equal("inmenu", music.clip.name);
        SoundHelper.Self.SetBackSound(true);
        Assert.True(music.isPlaying);
        Assert.Equal(1, music.volume);

        SoundHelper.Self.SetPlayerAndOtherSound(false);
        SoundHelper.Self.PlaySound("getcoin", 2);
        SoundHelper.Self.PlaySound("getcoin", 3);
        // With effects off no effect source is made for either call.
        Assert.Single(Sources());
        SoundHelper.Self.SetPlayerAndOtherSound(true);
        SoundHelper.Self.PlaySound("getcoin", 2);
        Assert.Equal(2, Sources().Count);
    }

    [Fact]
    public void FpsLabelShowsTheFrameRate()
    {
        Launch();
        // The host's frames give a rate that the label prints with two decimals.
        Assert.Contains("ShowFps label \"50.00\"", Host.Show("ShowFps"));
    }

    [Fact]
    public void NameLabelTurnsToFaceTheCamera()
    {
        Launch();
        var label = new GameObject("NameCanvas");
        label.transform.position = new Vector3(2, 0, 5);
        label.AddComponent<NameCanvasMono>();
        Host.Run(0.02f);
        Vector3 toCamera = GameManager.Self.PeoPleCamTrans.position - label.transform.position;
        Vector3 forward = label.transform.forward;
        // After one 0.02-second frame, the label's forward must point toward PeoPleCamTrans within
        // 0.001.
        Assert.True(Vector3.Distance(Vector3.Normalize(toCamera), forward) < 1e-3f, forward.ToString());
    }
}
