using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The engine's state is static: each test starts it afresh with a data folder of its own, loads the
/// scenes as the host does, and fails if a script threw.
/// </summary>
public abstract class HostTest : IDisposable
{
    readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected HostTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", data);
        EngineHost.Reset();
    }

    /// <summary>Loads scene 0 of the variant; setUp runs after Awake and before Start.</summary>
    protected static void Start(GameType type = GameType.GAME_NORMAL, Action setUp = null, int width = 1080, int height = 1920)
    {
        EngineHost.SetScreen(width, height);
        Scenes.Register(type);
        SceneManager.LoadScene(0);
        EngineHost.Frame();
        if (setUp != null) setUp();
        EngineHost.Frame();
    }

    /// <summary>Quits as the host does, saving the preferences, and starts again on the same data.</summary>
    protected static void Restart(GameType type = GameType.GAME_NORMAL)
    {
        PlayerPrefs.Save();
        Assert.Empty(EngineHost.Errors);
        EngineHost.Reset();
        Start(type);
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands) Program.Run(command);
    }

    /// <summary>Runs the commands and gives back what was printed meanwhile.</summary>
    protected static string Output(params string[] commands)
    {
        TextWriter previous = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try { Run(commands); }
        finally { Console.SetOut(previous); }
        return output.ToString();
    }

    protected static T Find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

    protected static bool Shown(string name) { return GameObject.Find(name) != null; }

    protected static string Balance { get { return UI.Instance.currencyBlock.transform.GetChild(2).GetComponent<UnityEngine.UI.Text>().text; } }

    protected static ChallengeManager Challenges { get { return BaseGameManager<ChallengeManager>.GetInstance(); } }

    protected static string Data(string file) { return Path.Combine(Application.persistentDataPath, file); }

    public void Dispose()
    {
        Assert.Empty(EngineHost.Errors);
        EngineHost.Reset();
        if (Directory.Exists(data)) Directory.Delete(data, true);
    }
}
