// Stand-in for Unity's UnityEngine.Object: names, cloning, destruction and the "destroyed equals null" rule.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name = "";

        /// <summary>True once the object has been destroyed; it then compares equal to null.</summary>
        internal bool m_Destroyed;

        /// <summary>True while a Destroy call waits for the end of the frame.</summary>
        internal bool m_DestroyPending;

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName() => m_Name;

        internal virtual void SetName(string value) => m_Name = value ?? "";

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            return (T)Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false, position, rotation);
        }

        /// <summary>Destroys the object at the end of the current frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj == null || obj.m_DestroyPending)
            {
                return;
            }
            obj.m_DestroyPending = true;
            PlayerLoop.QueueDestroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            obj.m_DestroyPending = true;
            obj.DestroyNow();
        }

        /// <summary>Runs OnDisable/OnDestroy where due and marks the object destroyed.</summary>
        internal virtual void DestroyNow()
        {
            m_Destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null)
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            // Only this flag is set here, whereas Unity also moves the object out of its current
            // scene and into its own DontDestroyOnLoad scene.
            go.m_DontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object found in FindActive(type))
            {
                return found;
            }
            return null;
        }

        /// <summary>Active GameObjects of the scene, or the components on them, that are of the given type.</summary>
        internal static IEnumerable<Object> FindActive(Type type)
        {
            foreach (GameObject go in GameObject.s_All.ToArray())
            {
                if (go.m_Destroyed || !go.InScene || !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component component in go.m_Components.ToArray())
                {
                    if (!component.m_Destroyed && type.IsInstanceOfType(component))
                    {
                        yield return component;
                    }
                }
            }
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x.m_Destroyed;
            bool yNull = y is null || y.m_Destroyed;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !(exists is null) && !exists.m_Destroyed;

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return m_Destroyed;
            }
            return other is Object o && this == o;
        }

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public override string ToString() => m_Destroyed ? "null" : $"{name} ({GetType().FullName})";
    }
}
