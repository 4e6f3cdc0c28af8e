// Stand-in for Unity's Object.Instantiate: copies an object, or a GameObject with its children and
// components, through their serialized fields; references within the copied hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const int k_MaxDepth = 10;

        internal static Object Clone(Object original, Transform parent, bool instantiateInWorldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var map = new Dictionary<Object, Object>();
            GameObject originalObject = original as GameObject ?? (original as Component)?.gameObject;
            if (originalObject == null)
            {
                Object copy = NewInstance(original.GetType()) as Object;
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject asset)
                {
                    asset.Loaded();
                }
                return copy;
            }

            var pairs = new List<(Component from, Component to)>();
            GameObject root = CloneTree(originalObject, map, pairs);
            foreach ((Component from, Component to) in pairs)
            {
                CopyFields(from, to, map, 0);
                if (from is Behaviour behaviour && !behaviour.enabled)
                {
                    ((Behaviour)to).enabled = false;
                }
            }
            root.name = originalObject.name + "(Clone)";
            Transform source = originalObject.transform;
            Transform t = root.transform;
            t.m_LocalPosition = source.position;
            t.m_LocalRotation = source.rotation;
            if (parent != null)
            {
                t.Link(parent, instantiateInWorldSpace);
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            PlayerLoop.ActivateClone(root);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            Transform sourceTransform = source.transform;
            Transform transform;
            if (sourceTransform is RectTransform sourceRect)
            {
                var rect = new RectTransform();
                rect.CopyRect(sourceRect);
                transform = rect;
            }
            else
            {
                transform = new Transform();
            }
            transform.m_LocalPosition = sourceTransform.m_LocalPosition;
            transform.m_LocalRotation = sourceTransform.m_LocalRotation;
            transform.m_LocalScale = sourceTransform.m_LocalScale;

            var go = new GameObject(source.name, transform)
            {
                tag = source.tag,
                m_ActiveSelf = source.m_ActiveSelf,
            };
            map[source] = go;
            map[sourceTransform] = transform;
            foreach (Component component in source.m_Components)
            {
                if (component is Transform || component.m_Destroyed)
                {
                    continue;
                }
                var copy = (Component)NewInstance(component.GetType());
                go.Attach(copy);
                map[component] = copy;
                pairs.Add((component, copy));
            }
            foreach (Transform child in sourceTransform.m_Children)
            {
                Transform childCopy = CloneTree(child.gameObject, map, pairs).transform;
                childCopy.m_Parent = transform;
                transform.m_Children.Add(childCopy);
            }
            return go;
        }

        private static object NewInstance(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
        }

        /// <summary>True for the stand-ins' own types: all their state but [NonSerialized] fields counts as serialized, as the engine's native data does.</summary>
        private static bool IsNative(Type type) => type.Assembly == typeof(Object).Assembly;

        private static bool IsCoreBase(Type type)
        {
            return type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)
                || type == typeof(ScriptableObject) || type == typeof(Transform) || type == typeof(object) || type == typeof(ValueType);
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type type = from.GetType(); type != null && !IsCoreBase(type); type = type.BaseType)
            {
                bool native = IsNative(type);
                foreach (FieldInfo field in type.GetFields(flags))
                {
                    if (native ? !field.IsDefined(typeof(NonSerializedAttribute), false) : IsSerialized(field))
                    {
                        field.SetValue(to, CopyValue(field.GetValue(from), map, depth));
                    }
                }
            }
        }

        /// <summary>
        /// Gives the null serialized fields of a new script or asset the empty value Unity's serializer gives them:
        /// "" for a string, an empty array or list, a new instance of a [Serializable] class (a UnityEvent among them).
        /// </summary>
        internal static void InitializeFields(object target, int depth = 0)
        {
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type type = target.GetType(); type != null && !IsCoreBase(type) && !IsNative(type); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(flags))
                {
                    Type fieldType = field.FieldType;
                    if (!IsSerialized(field) || field.GetValue(target) != null || typeof(Object).IsAssignableFrom(fieldType) || fieldType.IsValueType)
                    {
                        continue;
                    }
                    if (fieldType == typeof(string))
                    {
                        field.SetValue(target, "");
                    }
                    else if (fieldType.IsArray)
                    {
                        field.SetValue(target, Array.CreateInstance(fieldType.GetElementType(), 0));
                    }
                    else if (fieldType.IsGenericType || depth < k_MaxDepth)
                    {
                        object value = NewInstance(fieldType);
                        field.SetValue(target, value);
                        if (!fieldType.IsGenericType)
                        {
                            InitializeFields(value, depth + 1);
                        }
                    }
                }
            }
        }

        /// <summary>Unity's rule: public or [SerializeField], not [NonSerialized], not readonly, of a type it serializes.</summary>
        private static bool IsSerialized(FieldInfo field)
        {
            return !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false) && (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                && IsSerializableType(field.FieldType, true);
        }

        private static bool IsSerializableType(Type type, bool allowCollection)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return allowCollection && type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType(), false);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return allowCollection && IsSerializableType(type.GetGenericArguments()[0], false);
            }
            if (type.IsInterface || type.IsAbstract || typeof(Delegate).IsAssignableFrom(type))
            {
                return false;
            }
            return type.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out Object copy) ? copy : obj;
                case string _:
                    return value;
                case Array array:
                {
                    var result = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        result.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                    }
                    return result;
                }
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || typeof(Delegate).IsAssignableFrom(type))
            {
                return value;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, map, depth));
                }
                return list;
            }
            // Past the depth limit the value itself is kept, so the original and the copy share
            // one instance, while Unity's serializer copies nothing past its depth limit.
            if (!type.IsDefined(typeof(SerializableAttribute), false) || depth >= k_MaxDepth || (type.IsValueType && IsNative(type)))
            {
                return value;
            }
            object clone = type.IsValueType ? RuntimeHelpers.GetUninitializedObject(type) : NewInstance(type);
            CopyFields(value, clone, map, depth + 1);
            return clone;
        }
    }
}
