// Stand-in for Unity's UnityEvent and UnityAction (UnityEngine.Events): listeners added at run time, invoked in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Run-time listeners are not serialized, so Instantiate does not copy them (as in Unity).
        [NonSerialized] private List<Delegate> m_Listeners;

        private List<Delegate> Listeners => m_Listeners ??= new List<Delegate>();

        protected void AddDelegate(Delegate call) => Listeners.Add(call);

        protected void RemoveDelegate(Delegate call)
        {
            // Removes only the first matching entry in this stub; Unity removes every copy of the
            // listener.
            int index = Listeners.IndexOf(call);
            if (index >= 0) Listeners.RemoveAt(index);
        }

        /// <summary>The listeners at the start of an Invoke: listeners added or removed meanwhile take effect next time.</summary>
        protected Delegate[] Snapshot() => Listeners.ToArray();

    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddDelegate(call);

        public void RemoveListener(UnityAction call) => RemoveDelegate(call);

        public void Invoke()
        {
            foreach (Delegate call in Snapshot()) ((UnityAction)call)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddDelegate(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in Snapshot()) ((UnityAction<T0>)call)(arg0);
        }
    }
}
