// Test helpers: the host's scene, fresh for each test (one engine at a time), with a save file of its own.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play
{
    protected Play()
    {
        // The process id keeps separate test processes from sharing one save file.
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "kaiju-tests-" + Environment.ProcessId + ".txt");
        // Each test starts with no saved progress left by an earlier test.
        File.Delete(PlayerPrefs.FilePath);
        Console.SetError(TextWriter.Null);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Application.platform = RuntimePlatform.LinuxPlayer;
        GameScene.Load();
    }

    protected static SystemEngine System { get { return SystemEngine.Instance; } }
    protected static GameMainManager Game { get { return GameMainManager.Instance; } }
    protected static bool Shown(string name) { return GameObject.Find(name) != null; }

    // Runs frames until the condition holds; fails past max frames.
    protected static int Until(Func<bool> done, int max = 3000)
    {
        // The condition is checked before each frame, so one that already holds returns 0 without
        // running a frame.
        for (int i = 0; i < max; i++) { if (done()) return i; Engine.Frame(); }
        Assert.Fail("not reached in " + max + " frames");
        return max;
    }

    protected static void Tap(string button) { Assert.True(GameScene.Tap(button), "no active button " + button); }

    // The title, booted and idle.
    protected static void Boot() { Until(() => Shown("TitleScene") && System.ProgressStateNumber == -1); }

    // A stage started from the title's select handler, running once the scene change is over.
    protected static void StartStage(int stage)
    {
        Boot();
        TitleManager.Instance.OnSelectStage(stage);
        // ProgressStateNumber of -1 means the scene change is over.
        Until(() => System.ProgressStateNumber == -1 && Game.f_GameStart);
    }

    // Captures what the program prints (the URLs it opens).
    protected static string Printed(Action act)
    {
        TextWriter old = Console.Out;
        StringWriter w = new StringWriter();
        Console.SetOut(w);
        // Console.Out is restored even if the action throws, so later tests still print normally.
        try { act(); } finally { Console.SetOut(old); }
        return w.ToString();
    }
}
