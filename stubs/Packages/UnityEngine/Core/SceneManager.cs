// Stand-in for Unity's SceneManagement: the build's scene list, the active scene, and loading a scene
// (every object not kept by DontDestroyOnLoad is destroyed, then sceneLoaded is raised).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single is defined in this stub; Unity's LoadSceneMode also has Additive, which keeps
    /// the scenes already loaded.
    /// </summary>
    public enum LoadSceneMode
    {
        Single = 0,
    }

    public struct Scene
    {
        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }

        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        private static string[] s_BuildScenes;
        private static Scene? s_ActiveScene;
        private static readonly List<(int index, AsyncOperation operation)> s_Pending = new List<(int, AsyncOperation)>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>The scenes of the build settings, in build index order (BuildScenes.txt beside the program).</summary>
        internal static string[] BuildScenes
        {
            get
            {
                if (s_BuildScenes == null)
                {
                    s_BuildScenes = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "BuildScenes.txt"));
                }
                return s_BuildScenes;
            }
        }

        public static Scene GetActiveScene()
        {
            if (s_ActiveScene == null)
            {
                s_ActiveScene = new Scene(BuildScenes[0], 0);
            }
            return s_ActiveScene.Value;
        }

        /// <summary>Loads the scene at the end of the current frame.</summary>
        public static void LoadScene(string sceneName) => Queue(IndexOf(sceneName), null);

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= BuildScenes.Length)
            {
                Debug.LogError($"Scene with build index {sceneBuildIndex} couldn't be loaded because it is not in the build settings.");
                return;
            }
            Queue(sceneBuildIndex, null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            int index = IndexOf(sceneName);
            if (index < 0)
            {
                return null;
            }
            var operation = new AsyncOperation();
            Queue(index, operation);
            return operation;
        }

        private static int IndexOf(string sceneName)
        {
            int index = Array.IndexOf(BuildScenes, sceneName);
            if (index < 0)
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
            }
            return index;
        }

        private static void Queue(int index, AsyncOperation operation)
        {
            if (index >= 0)
            {
                s_Pending.Add((index, operation));
            }
        }

        /// <summary>Called by the frame loop at the end of a frame: performs the loads asked for during it.</summary>
        internal static void LoadPending()
        {
            var loads = s_Pending.ToArray();
            s_Pending.Clear();
            foreach ((int index, AsyncOperation operation) in loads)
            {
                Load(index);
                operation?.SetDone();
            }
        }

        /// <summary>
        /// Fills a newly loaded scene with its objects (set by the host: the scene files are not part of the game's
        /// scripts). Called after the previous scene's objects are destroyed and before sceneLoaded is raised.
        /// </summary>
        internal static Action<Scene> s_BuildScene;

        /// <summary>Loads a scene now: destroys the current scene's objects, builds the new one, raises sceneLoaded.</summary>
        internal static void Load(int index)
        {
            PlayerLoop.DestroySceneObjects();
            s_ActiveScene = new Scene(BuildScenes[index], index);
            Time.s_LevelLoadTime = Time.s_Time;
            s_BuildScene?.Invoke(s_ActiveScene.Value);
            if (sceneLoaded == null)
            {
                return;
            }
            foreach (Action<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
            {
                try
                {
                    handler(s_ActiveScene.Value, LoadSceneMode.Single);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static int BuildIndexOf(string sceneName) => Array.IndexOf(BuildScenes, sceneName);

        /// <summary>Back to the start: the first scene active, nothing pending, no handlers.</summary>
        internal static void Reset()
        {
            s_Pending.Clear();
            s_ActiveScene = null;
            sceneLoaded = null;
        }
    }
}
