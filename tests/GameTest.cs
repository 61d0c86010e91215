using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the example program's scenes, on fresh save data kept in a folder of
/// the test run; the game's log is captured.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly TextWriter console = Console.Out;
    protected readonly StringWriter log = new StringWriter();

    [ModuleInitializer]
    internal static void UseTestSaveFolder()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId));
    }

    protected GameTest()
    {
        DataSerializer.Instance.Reset();
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }

    protected static LocationData Location => GameManager.Instance.progress.locationProgressList[GameManager.Instance.currentLocationNumber];
    protected static ulong Coins => GameManager.Instance.softCurrency;
    protected static string Screen => Game.Show();

    protected static void StartGame(float seconds = 1f)
    {
        Game.Start();
        Engine.Run(seconds);
    }

    /// <summary>
    /// The object of that name, an active one first.
    /// </summary>
    protected static GameObject Obj(string name)
    {
        return Engine.SceneObjects().Where(go => go.name == name).OrderByDescending(go => go.activeInHierarchy).First();
    }

    protected static T Find<T>(string name)
    {
        return Obj(name).GetComponent<T>();
    }

    protected static bool Shown(string name)
    {
        return Obj(name).activeInHierarchy;
    }

    protected static string Click(string name)
    {
        return Game.Click(name);
    }
}
