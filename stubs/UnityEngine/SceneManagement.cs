// Stand-in for the engine's scene manager (UnityEngine.SceneManagement): scenes are built by code that
// the host registers for each build index; a load unloads what was not kept with DontDestroyOnLoad.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        internal static Scene active;

        /// <summary>The host's part: the builder that makes the scene of this build index.</summary>
        public static void Register(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);

        public static Scene GetActiveScene() => active;

        // the load happens at the end of the frame, as in the engine
        public static void LoadScene(int sceneBuildIndex)
        {
            if (!scenes.ContainsKey(sceneBuildIndex))
            {
                Debug.LogError($"Scene with build index {sceneBuildIndex} couldn't be loaded because it has not been added to the build settings");
                return;
            }
            Engine.pendingScene = sceneBuildIndex;
        }
        public static void LoadScene(string sceneName)
        {
            foreach (var s in scenes) if (s.Value.name == sceneName) { LoadScene(s.Key); return; }
            Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings");
        }

        internal static void LoadNow()
        {
            int index = Engine.pendingScene;
            Engine.pendingScene = -1;
            Engine.UnloadScene();
            active = new Scene { buildIndex = index, name = scenes[index].name };
            Debug.Log($"[engine] scene {index} '{active.name}' loaded");
            Engine.Build(scenes[index].build);
        }
    }
}
