using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does, in a fresh save folder, and plays it with the start's own
/// commands. What the stand-ins print is kept in output.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter output = new StringWriter();
    protected readonly string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    private readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
        Console.SetOut(output);
        LocalNotification.scheduled.Clear();
        GooglePlayGames.PlayGamesPlatform.unlocked.Clear();
        GooglePlayGames.PlayGamesPlatform.steps.Clear();
        GooglePlayGames.PlayGamesPlatform.best.Clear();
        Restart();
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        Console.SetOut(console);
        Directory.Delete(folder, true);
    }

    /// <summary>Quits every scene and starts again from the splash, keeping the save folder.</summary>
    protected void Restart()
    {
        EngineLoop.Reset();
        GameStart.Boot(1);
        Do("wait 2.1");
    }

    protected string Do(params string[] commands)
    {
        string result = null;
        foreach (var command in commands) result = GameStart.Run(command);
        return result;
    }

    protected T Get<T>(string name) { return GameStart.Find(name).GetComponent<T>(); }
    protected string Text(string name) { return Get<Text>(name).text; }
    protected bool Active(string name) { return GameStart.Find(name).activeInHierarchy; }
    protected int Coins { get { return MemoryManager.Instance.Coin; } set { MemoryManager.Instance.Coin = value; } }

    /// <summary>From the garage into a run of the mode, with its tutorial done unless said.</summary>
    protected void Drive(int mode, int stage = 0, bool tutorialDone = true)
    {
        if (tutorialDone) PlayerPrefs.SetInt(new[] { "FinishTut", "FinishTimerTut", "FinishTwoTut" }[mode], 1);
        Do("tap SetMode" + mode, "tap SetLocation" + stage, "tap LoadScene2", "wait 0.1");
    }

    protected static CarControl Bus { get { return PlayerController.Car; } }

    protected static GameObject[] ActiveRoads()
    {
        return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(EngineLoop.Objects, o => o.activeInHierarchy && o.GetComponent<RoadClass>() != null));
    }
}
