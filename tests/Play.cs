using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine and the game keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game the way the host does, on a fresh save folder, and finds what a scene shows.
/// </summary>
public static class Play
{
    public static void Start(string scene, Action<UserData> save = null)
    {
        Engine.Reset();
        Time.timeScale = 1;
        Application.platform = RuntimePlatform.WindowsPlayer;
        Application.systemLanguage = SystemLanguage.English;
        Application.dataPath = Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        EventSystem().pointerOverGameObject = false;
        GlobalManager.userData = null;
        GlobalManager.language = Language.English;
        GlobalManager.selectLevel = 1;
        GlobalManager.loadingSceneName = "Main";
        GameData.dataCache.Clear();
        GameData.dicTextData = null;
        Scenes.Register();
        GameData.initUserData();
        if (save != null)
        {
            var user = GlobalManager.getUserData();
            save(user);
            GlobalManager.saveUserData(user);
        }
        Engine.LoadScene(scene);
        Engine.Step();
    }

    static UnityEngine.EventSystems.EventSystem EventSystem()
    {
        return UnityEngine.EventSystems.EventSystem.current;
    }

    public static T Find<T>() where T : Component
    {
        return Engine.Objects().Where(o => o != null).Select(o => o.GetComponent<T>()).First(c => c != null);
    }

    public static GameObject Named(string name)
    {
        return Engine.Objects().First(o => o != null && o.name == name);
    }

    public static string Text(string name)
    {
        return Named(name).GetComponent<Text>().text;
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Step();
    }

    /// <summary>
    /// Runs frames until the condition holds; fails after the given seconds of game time.
    /// </summary>
    public static void Until(Func<bool> condition, float seconds = 60)
    {
        var end = Time.time + seconds;
        while (!condition())
        {
            Assert.True(Time.time < end, "condition not reached in time");
            Engine.Step();
        }
    }
}

/// <summary>
/// Base of the test classes: a script exception that the engine logged during a test fails it.
/// </summary>
public abstract class FailsOnLoggedException : IDisposable
{
    readonly TextWriter stderr = Console.Error;
    readonly StringWriter log = new StringWriter();

    protected FailsOnLoggedException()
    {
        Console.SetError(log);
    }

    public void Dispose()
    {
        Console.SetError(stderr);
        Assert.DoesNotContain("exception:", log.ToString());
    }
}
