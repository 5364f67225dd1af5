using System;
using System.IO;
using System.Linq;
using NUnit.Framework;
using UnityEngine;

/// <summary>Each test starts the game's scene on a fresh data folder, reads what it prints and fails on a script's exception.</summary>
public abstract class GameTest
{
    protected GameScene scene;
    protected GameManager gm;
    protected CreateSkin editor;
    protected string folder;
    StringWriter output;
    TextWriter console;

    [SetUp]
    public void Begin()
    {
        folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());
        console = Console.Out;
        output = new StringWriter();
        Console.SetOut(output);
        EngineHost.Reset(TestContext.CurrentContext.TestDirectory, folder, Path.Combine(folder, "cache"));
    }

    [TearDown]
    public void End()
    {
        Console.SetOut(console);
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
        Assert.That(EngineHost.Errors.Select(e => e.ToString()), Is.Empty);
    }

    /// <summary>A start of the game on the test's data folder; a second call is the next start.</summary>
    protected void Start(RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
    {
        scene = GameScene.Start(TestContext.CurrentContext.TestDirectory, folder, platform);
        gm = scene.Game;
        editor = scene.Editor;
    }

    protected static void Run(double seconds) => EngineHost.Run(seconds);
    protected static void Online(bool online) => Application.internetReachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
    protected static bool Shown(string name) => GameObject.Find(name) != null;
    protected string[] Printed => output.ToString().Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
    protected int Count(string line) => Printed.Count(l => l == line);
}
