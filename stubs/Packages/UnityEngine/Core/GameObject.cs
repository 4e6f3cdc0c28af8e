// Stand-in for Unity's GameObject: components, active state, tags and scene-wide lookup.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        /// <summary>Every live GameObject, in creation order.</summary>
        internal static readonly List<GameObject> s_All = new List<GameObject>();

        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroyOnLoad;

        /// <summary>Set on the root of a prefab asset: it and its children receive no messages and are not part of the scene.</summary>
        internal bool m_IsPrefabAsset;

        private Transform m_Transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform();
            Attach(m_Transform);
            s_All.Add(this);
        }

        /// <summary>Creates an object without a Transform yet (for cloning, which adds the matching one).</summary>
        internal GameObject(string name, Transform transform)
        {
            this.name = name;
            m_Transform = transform;
            Attach(m_Transform);
            s_All.Add(this);
        }

        public Transform transform => m_Transform;

        public GameObject gameObject => this;

        /// <summary>
        /// Any string is accepted here, whereas Unity throws when the tag being set is not defined
        /// in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    if (!t.gameObject.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>False for prefab assets and their children, which stay out of the running scene.</summary>
        internal bool InScene => !transform.root.gameObject.m_IsPrefabAsset;

        /// <summary>Active in the running scene: messages are delivered.</summary>
        internal bool IsLive => !m_Destroyed && activeInHierarchy && InScene;

        public void SetActive(bool value)
        {
            if (m_Destroyed)
            {
                // Unity throws its MissingReferenceException here.
                throw new InvalidOperationException($"The object of type 'GameObject' ({name}) has been destroyed but you are still trying to access it.");
            }
            if (m_ActiveSelf == value)
            {
                return;
            }
            bool wasLive = IsLive;
            m_ActiveSelf = value;
            PlayerLoop.HierarchyLiveChanged(this, wasLive);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes<RequireComponent>(true))
            {
                // Only the first type named by each RequireComponent is added here; Unity also
                // adds the second and third types that the attribute can name.
                Type required = require.m_Type0;
                if (GetComponent(required) == null && !required.IsAbstract)
                {
                    AddComponent(required);
                }
            }

            if (componentType == typeof(RectTransform))
            {
                if (m_Transform is RectTransform existing)
                {
                    return existing;
                }
                var rect = new RectTransform();
                m_Transform.ReplaceWith(rect);
                m_Components[m_Components.IndexOf(m_Transform)] = rect;
                rect.m_GameObject = this;
                m_Transform = rect;
                return rect;
            }

            var component = (Component)Activator.CreateInstance(componentType, true);
            Cloner.InitializeFields(component);
            Attach(component);
            if (component is MonoBehaviour behaviour && IsLive)
            {
                PlayerLoop.Activate(behaviour);
            }
            return component;
        }

        /// <summary>Adds a component to the list without sending any message.</summary>
        internal void Attach(Component component)
        {
            component.m_GameObject = this;
            m_Components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                PlayerLoop.Register(behaviour);
            }
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component component in m_Components)
            {
                if (!component.m_Destroyed && type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>() => ComponentsOf(typeof(T)).Cast<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (T found in InChildren(typeof(T), includeInactive).Cast<T>())
            {
                return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                GameObject go = t.gameObject;
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in go.ComponentsOf(typeof(T)))
                {
                    return (T)(object)component;
                }
            }
            return default;
        }

        internal IEnumerable<Component> ComponentsOf(Type type)
        {
            return m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToList();
        }

        /// <summary>Depth-first search of this object and its children.</summary>
        internal IEnumerable<Component> InChildren(Type type, bool includeInactive)
        {
            var result = new List<Component>();
            Collect(this, type, includeInactive, result);
            return result;
        }

        private static void Collect(GameObject go, Type type, bool includeInactive, List<Component> result)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            result.AddRange(go.ComponentsOf(type));
            foreach (Transform child in go.m_Transform.m_Children.ToList())
            {
                Collect(child.gameObject, type, includeInactive, result);
            }
        }

        /// <summary>Finds an active object of the scene by name, or by a path of names separated by '/'.</summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            foreach (GameObject go in s_All.ToArray())
            {
                if (go.m_Destroyed || !go.InScene || !go.activeInHierarchy || go.name != path[path.Length - 1])
                {
                    continue;
                }
                Transform t = go.transform;
                bool matches = true;
                for (int i = path.Length - 2; i >= 0 && matches; i--)
                {
                    t = t.parent;
                    matches = t != null && (path[i] == "" ? t.parent == null : t.name == path[i]);
                }
                if (matches && (!name.StartsWith("/") || t.parent == null))
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An undefined tag gives an empty array in this stub, whereas Unity throws for a tag
            // that is not defined.
            return s_All.Where(go => !go.m_Destroyed && go.InScene && go.activeInHierarchy && go.tag == tag).ToArray();
        }

        internal override void DestroyNow()
        {
            PlayerLoop.DestroyGameObject(this);
        }
    }
}
