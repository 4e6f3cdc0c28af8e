// Stand-in for Unity's player loop: the order of script messages within a frame, object activation and
// destruction, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class PlayerLoop
    {
        /// <summary>Every MonoBehaviour not yet destroyed, in the order they were added.</summary>
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> s_DestroyQueue = new List<Object>();
        private static readonly Dictionary<(Type, string, Type), MethodInfo> s_Messages = new Dictionary<(Type, string, Type), MethodInfo>();

        internal static void Register(MonoBehaviour behaviour) => s_Behaviours.Add(behaviour);

        internal static void QueueDestroy(Object obj) => s_DestroyQueue.Add(obj);

        /// <summary>Runs one frame, in Unity's order.</summary>
        internal static void Frame()
        {
            Time.BeginFrame();
            EngineLoop.RaiseFrameStarted();
            RunStarts();
            double step = Time.fixedDeltaTime;
            while (step > 0 && Time.s_FixedTime + step <= Time.s_Time + 1e-9)
            {
                Time.s_FixedTime += step;
                Time.s_InFixedStep = true;
                try
                {
                    SendToAll("FixedUpdate");
                    EngineLoop.RaisePhysicsStepped();
                }
                finally
                {
                    Time.s_InFixedStep = false;
                }
            }
            RunStarts();
            SendToAll("Update");
            RunCoroutines();
            SendToAll("LateUpdate");
            EngineLoop.RaiseLateUpdated();
            ProcessDestroys();
            SceneManager.LoadPending();
            ProcessDestroys();
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour behaviour in s_Behaviours.ToArray())
            {
                if (behaviour.m_Started || behaviour.m_Destroyed || !behaviour.enabled || !behaviour.gameObject.IsLive)
                {
                    continue;
                }
                behaviour.m_Started = true;
                MethodInfo start = FindMessage(behaviour.GetType(), "Start", null);
                if (start == null)
                {
                    continue;
                }
                object result = Call(behaviour, start, null);
                if (result is IEnumerator routine)
                {
                    behaviour.StartCoroutine(routine);
                }
            }
        }

        /// <summary>
        /// Scripts get each message in the order they were registered, which is the order in
        /// s_Behaviours. Unity instead follows the project's Script Execution Order settings and
        /// otherwise gives no defined order.
        /// </summary>
        private static void SendToAll(string message)
        {
            foreach (MonoBehaviour behaviour in s_Behaviours.ToArray())
            {
                if (behaviour.m_Started && !behaviour.m_Destroyed && behaviour.enabled && behaviour.gameObject.IsLive)
                {
                    Send(behaviour, message);
                }
            }
        }

        private static void RunCoroutines()
        {
            foreach (MonoBehaviour behaviour in s_Behaviours.ToArray())
            {
                foreach (Coroutine coroutine in behaviour.m_Coroutines.ToArray())
                {
                    if (!coroutine.m_Done && !behaviour.m_Destroyed && coroutine.m_LastFrame != Time.s_FrameCount && coroutine.Ready)
                    {
                        coroutine.Step();
                    }
                }
            }
        }

        private static void ProcessDestroys()
        {
            while (s_DestroyQueue.Count > 0)
            {
                Object[] queued = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object obj in queued)
                {
                    if (!obj.m_Destroyed)
                    {
                        obj.DestroyNow();
                    }
                }
            }
        }

        /// <summary>
        /// The named message method of a script: a method of any access declared by the script's class or a base
        /// class, taking no argument, or (given argType) one argument that argType fits.
        /// </summary>
        internal static MethodInfo FindMessage(Type type, string name, Type argType)
        {
            if (s_Messages.TryGetValue((type, name, argType), out MethodInfo found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                MethodInfo[] candidates = t.GetMethods(flags).Where(m => m.Name == name && !m.IsGenericMethodDefinition).ToArray();
                found = candidates.FirstOrDefault(m => argType != null && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(argType))
                    ?? candidates.FirstOrDefault(m => m.GetParameters().Length == 0);
            }
            s_Messages[(type, name, argType)] = found;
            return found;
        }

        /// <summary>Calls a parameterless message if the object's class has it.</summary>
        internal static void Send(Object target, string message)
        {
            MethodInfo method = FindMessage(target.GetType(), message, null);
            if (method != null)
            {
                Call(target, method, null);
            }
        }

        /// <summary>Sends a message with one argument (a physics message) to the scripts of a GameObject.</summary>
        internal static void SendWithArgument(GameObject target, string message, object argument, Type argumentType)
        {
            if (!target.IsLive)
            {
                return;
            }
            foreach (Component component in target.m_Components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.m_Destroyed)
                {
                    MethodInfo method = FindMessage(behaviour.GetType(), message, argumentType);
                    if (method != null)
                    {
                        Call(behaviour, method, method.GetParameters().Length == 1 ? new[] { argument } : null);
                    }
                }
            }
        }

        /// <summary>Calls a script's method as the engine does: an exception is logged and the frame goes on.</summary>
        private static object Call(Object target, MethodInfo method, object[] arguments)
        {
            try
            {
                return method.Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        /// <summary>Awake (once) then OnEnable, for a script whose GameObject is live.</summary>
        internal static void Activate(MonoBehaviour behaviour)
        {
            if (!behaviour.m_Awoken)
            {
                behaviour.m_Awoken = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.enabled && !behaviour.m_EnabledCalled && !behaviour.m_Destroyed && behaviour.gameObject.IsLive)
            {
                behaviour.m_EnabledCalled = true;
                Send(behaviour, "OnEnable");
            }
        }

        /// <summary>OnDisable if enabled; the coroutines stop; OnDestroy too when destroying.</summary>
        internal static void Deactivate(MonoBehaviour behaviour, bool destroying)
        {
            if (behaviour.m_EnabledCalled)
            {
                behaviour.m_EnabledCalled = false;
                Send(behaviour, "OnDisable");
            }
            behaviour.StopAllCoroutines();
            if (destroying && behaviour.m_Awoken)
            {
                behaviour.m_Awoken = false;
                Send(behaviour, "OnDestroy");
            }
        }

        internal static void EnabledChanged(MonoBehaviour behaviour)
        {
            if (behaviour.m_Destroyed || !behaviour.gameObject.IsLive)
            {
                return;
            }
            if (behaviour.enabled && !behaviour.m_EnabledCalled)
            {
                Activate(behaviour);
            }
            else if (!behaviour.enabled && behaviour.m_EnabledCalled)
            {
                behaviour.m_EnabledCalled = false;
                Send(behaviour, "OnDisable");
            }
        }

        /// <summary>Sends the activation or deactivation messages after a GameObject's liveness may have changed.</summary>
        internal static void HierarchyLiveChanged(GameObject go, bool wasLive)
        {
            bool isLive = go.IsLive;
            if (isLive == wasLive)
            {
                return;
            }
            if (isLive)
            {
                ActivateTree(go);
            }
            else
            {
                DeactivateTree(go, true);
            }
        }

        private static void ActivateTree(GameObject go)
        {
            if (!go.m_ActiveSelf || go.m_Destroyed)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in go.m_Components.OfType<MonoBehaviour>().ToArray())
            {
                if (!behaviour.m_Destroyed && go.IsLive)
                {
                    Activate(behaviour);
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                ActivateTree(child.gameObject);
            }
        }

        private static void DeactivateTree(GameObject go, bool isRoot)
        {
            if (!isRoot && !go.m_ActiveSelf)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in go.m_Components.OfType<MonoBehaviour>().ToArray())
            {
                Deactivate(behaviour, false);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                DeactivateTree(child.gameObject, false);
            }
        }

        internal static void ActivateClone(GameObject root)
        {
            if (root.IsLive)
            {
                ActivateTree(root);
            }
        }

        private static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.m_Children)
            {
                CollectTree(child.gameObject, tree);
            }
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed)
            {
                return;
            }
            var tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject g in tree)
            {
                g.m_DestroyPending = true;
            }
            foreach (GameObject g in tree)
            {
                foreach (MonoBehaviour behaviour in g.m_Components.OfType<MonoBehaviour>().ToArray())
                {
                    if (behaviour.m_EnabledCalled)
                    {
                        behaviour.m_EnabledCalled = false;
                        Send(behaviour, "OnDisable");
                    }
                }
            }
            foreach (GameObject g in tree)
            {
                foreach (MonoBehaviour behaviour in g.m_Components.OfType<MonoBehaviour>().ToArray())
                {
                    Deactivate(behaviour, true);
                }
            }
            foreach (GameObject g in tree)
            {
                foreach (Component component in g.m_Components)
                {
                    component.m_Destroyed = true;
                }
                g.m_Destroyed = true;
                GameObject.s_All.Remove(g);
            }
            go.transform.m_Parent?.m_Children.Remove(go.transform);
        }

        /// <summary>A scene load: destroys every root object of the scene not kept by DontDestroyOnLoad.</summary>
        internal static void DestroySceneObjects()
        {
            foreach (GameObject go in GameObject.s_All.ToArray())
            {
                if (!go.m_Destroyed && go.transform.m_Parent == null && go.InScene && !go.m_DontDestroyOnLoad)
                {
                    DestroyGameObject(go);
                }
            }
        }

        /// <summary>The host's reset, as leaving play mode: destroys every object (OnDisable, OnDestroy), then forgets what is left.</summary>
        internal static void Clear()
        {
            foreach (GameObject go in GameObject.s_All.ToArray())
            {
                if (!go.m_Destroyed && go.transform.m_Parent == null)
                {
                    DestroyGameObject(go);
                }
            }
            foreach (GameObject go in GameObject.s_All)
            {
                foreach (Component component in go.m_Components)
                {
                    if (component is MonoBehaviour behaviour)
                    {
                        behaviour.m_Coroutines.Clear();
                    }
                    component.m_Destroyed = true;
                }
                go.m_Destroyed = true;
            }
            GameObject.s_All.Clear();
            s_Behaviours.Clear();
            s_DestroyQueue.Clear();
        }
    }
}
