// Stand-in for Unity's ScriptableObject: data assets that receive Awake and OnEnable when created.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            Cloner.InitializeFields(instance);
            instance.Loaded();
            return instance;
        }

        /// <summary>Sends the messages Unity sends when an asset is created or loaded.</summary>
        internal void Loaded()
        {
            PlayerLoop.Send(this, "Awake");
            PlayerLoop.Send(this, "OnEnable");
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed)
            {
                return;
            }
            PlayerLoop.Send(this, "OnDisable");
            PlayerLoop.Send(this, "OnDestroy");
            m_Destroyed = true;
        }
    }
}
