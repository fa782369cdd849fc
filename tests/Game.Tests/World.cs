using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;

/// <summary>
/// A fresh start of the game for each test: the engine stand-in emptied, the saves deleted, the
/// storefront off, and the host's scene builders registered. The game runs as the host runs it.
/// </summary>
public static class World
{
    static World()
    {
        // Application.dataPath is ./Assets of the working directory: the repository root
        Directory.SetCurrentDirectory(Path.GetFullPath(Path.Combine(Path.GetDirectoryName(SourceFile()), "..", "..")));
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId));
    }

    static string SourceFile([CallerFilePath] string path = "") => path;

    public static void Start()
    {
        Engine.Reset();
        SaveSystem.Delete_All();
        Steamworks.SteamAPI.SteamRunning = false;
        // One test process runs many game sessions where the game runs one: the cached-stats loop
        // of an earlier session died with its objects, so its handle is cleared.
        typeof(AchievementManager).GetField("coroutine_SendCachedStats", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Scenes.RegisterAll();
    }

    /// <summary>Loads a scene as the game does and runs the frame that loads it.</summary>
    public static void Load(int buildIndex)
    {
        SceneManager.LoadScene(buildIndex);
        Engine.RunFrame();
    }

    /// <summary>A fresh start straight into a level, with the managers the splash keeps.</summary>
    public static void StartLevel(int buildIndex = Scenes.NewGameLevel) => StartLevel(null, buildIndex);

    /// <summary>The same, with a change made inside the level's build (objects a scene would also have).</summary>
    public static void StartLevel(Action change, int buildIndex = Scenes.NewGameLevel)
    {
        Start();
        if (change != null) SceneManager.Register(buildIndex, "Level" + buildIndex, () => { Scenes.BuildLevel(); change(); });
        Load(Scenes.Splash);
        Load(buildIndex);
        Engine.RunFrame();
    }

    /// <summary>Frames as the host runs them: the engine's, then the contacts and animation events it reports.</summary>
    public static void Run(float seconds)
    {
        for (float t = 0; t < seconds - 1e-4f; t += 1f / 60f) Program.Frame();
    }

    /// <summary>The level's enemies from left to right.</summary>
    public static Enemy[] Enemies() => Object.FindObjectsOfType<Enemy>().OrderBy(x => x.transform.position.x).ToArray();

    public static T Find<T>(string tag) where T : Component => GameObject.FindGameObjectWithTag(tag).GetComponent<T>();
    public static SceneController Scene => Find<SceneController>("MainCameraParent");
    public static Player Player => Scene.pScript;
}
