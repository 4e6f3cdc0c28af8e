// Stand-in only: the host's part for the engine core, what the Unity player does: running frames, starting
// afresh, giving the player's version and platform, and delivering the physics engine's trigger and collision
// messages.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace StandIn
{
    public static partial class Host
    {
        /// <summary>Runs the given number of frames (each 1/60 s of real time), stopping early once Application.Quit was called.</summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !Application.s_QuitRequested; i++)
            {
                PlayerLoop.Frame();
            }
        }

        /// <summary>
        /// A fresh start, as leaving play mode: destroys every object (DontDestroyOnLoad ones too), sets the clock
        /// back to zero, deletes PlayerPrefs, makes the first scene of the build active, clears the log, gives back this
        /// desktop's platform, and lets every stand-in clear its own state.
        /// </summary>
        public static void Reset()
        {
            PlayerLoop.Clear();
            SceneManager.Reset();
            PlayerPrefs.Clear();
            Application.s_QuitRequested = false;
            Application.targetFrameRate = -1;
            Application.s_Platform = null;
            Debug.s_Lines.Clear();
            EngineLoop.RaiseReset();
        }

        /// <summary>
        /// Called on every scene load with the scene being loaded, after the previous scene's objects were destroyed
        /// and before SceneManager.sceneLoaded is raised: creates the objects the scene file holds in Unity.
        /// Kept through Reset.
        /// </summary>
        public static Action<Scene> SceneBuilder
        {
            get => SceneManager.s_BuildScene;
            set => SceneManager.s_BuildScene = value;
        }

        /// <summary>Loads a scene at once (as pressing Play in that scene does): destroys the scene's objects, calls SceneBuilder, raises sceneLoaded.</summary>
        public static void LoadScene(string sceneName)
        {
            int index = SceneManager.BuildIndexOf(sceneName);
            if (index < 0)
            {
                throw new ArgumentException($"Scene '{sceneName}' is not in BuildScenes.txt.", nameof(sceneName));
            }
            SceneManager.Load(index);
        }

        /// <summary>Creates the root of a prefab asset: it and its children stay out of the scene and receive no messages; Instantiate copies it.</summary>
        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name) { m_IsPrefabAsset = true };
        }

        /// <summary>The lines logged through Debug since the start or the last Reset ("[Warning] ", "[Error] ", "[Exception] " prefixes).</summary>
        public static IReadOnlyList<string> LogLines => Debug.s_Lines;

        /// <summary>True once the game called Application.Quit.</summary>
        public static bool QuitRequested => Application.s_QuitRequested;

        /// <summary>The folder Application.persistentDataPath names (PlayerPrefs live there).</summary>
        public static string PersistentDataPath
        {
            get => Application.persistentDataPath;
            set
            {
                Application.s_PersistentDataPath = value;
                PlayerPrefs.Reload();
            }
        }

        /// <summary>The version Application.version gives (the player settings' version).</summary>
        public static string ApplicationVersion
        {
            get => Application.s_Version;
            set => Application.s_Version = value;
        }

        /// <summary>The platform Application.platform gives (the player's build target); null: this desktop's player.</summary>
        public static RuntimePlatform? Platform
        {
            get => Application.s_Platform;
            set => Application.s_Platform = value;
        }

        public static void SendTriggerEnter(GameObject target, Collider other) => PlayerLoop.SendWithArgument(target, "OnTriggerEnter", other, typeof(Collider));

        public static void SendTriggerExit(GameObject target, Collider other) => PlayerLoop.SendWithArgument(target, "OnTriggerExit", other, typeof(Collider));

        public static void SendCollisionEnter(GameObject target, Collision collision) => PlayerLoop.SendWithArgument(target, "OnCollisionEnter", collision, typeof(Collision));

        public static void SendCollisionStay(GameObject target, Collision collision) => PlayerLoop.SendWithArgument(target, "OnCollisionStay", collision, typeof(Collision));

        public static void SendCollisionExit(GameObject target, Collision collision) => PlayerLoop.SendWithArgument(target, "OnCollisionExit", collision, typeof(Collision));
    }
}
