using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test is a fresh install of the app in a folder of its own, run through the start's scenes
/// and the host's input; an exception or error that the scripts log fails it.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string Dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> Errors = new List<string>();

    protected GameTest()
    {
        Host.Output = TextWriter.Null;
        Host.Reset(Dir);
        Scenes.Register();
        Application.logMessageReceived += Collect;
    }

    void Collect(string condition, string stack, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception)
        {
            Errors.Add(condition + "\n" + stack);
        }
    }

    // Starts the app in a scene and runs a second: the Game scene shows the menu.
    protected static void Launch(string scene = "Game")
    {
        Host.LoadScene(scene);
        Host.Run(1);
    }

    // Quits and starts the app again on the same device.
    protected void Restart()
    {
        Host.Quit();
        Host.Reset(Dir);
        Launch();
    }

    // The platform's start message with videos on, and its ad class; the switch request goes to
    // this machine, where nothing answers here, and the game logs that failure.
    protected void VideosOn()
    {
        Host.Send("SdkManager", "InitUM", "key@4399@1@sp@ver");
        Host.Send("SdkManager", "InitAD", "com.game.Ad");
        for (int i = 0; i < 10 && Errors.Count == 0; i++)
        {
            Thread.Sleep(200);
            Host.Frame();
        }
        Errors.Clear();
    }

    protected static UsePlayConfig Save
    {
        get { return ConfigManager.CurPlayerConfig; }
    }

    protected static string TextOf(string path)
    {
        return Host.Find(path).GetComponent<Text>().text;
    }

    protected static bool Shown(string path)
    {
        try
        {
            Host.Find(path);
            return true;
        }
        catch (InvalidOperationException)
        {
            return false;
        }
    }

    public void Dispose()
    {
        Application.logMessageReceived -= Collect;
        Host.Reset(Dir);
        if (Directory.Exists(Dir))
        {
            Directory.Delete(Dir, true);
        }
        Assert.Empty(Errors);
    }
}
