// Stand-in for Unity's MonoBehaviour: scripts receiving the engine's messages, with coroutines.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;

        /// <summary>True between OnEnable and OnDisable.</summary>
        internal bool m_EnabledCalled;

        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            m_Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        /// <summary>
        /// Only a coroutine started from this same enumerator object matches. Unity also offers
        /// overloads that stop by the Coroutine handle or by method name, and this stub has
        /// neither.
        /// </summary>
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine coroutine in m_Coroutines.ToArray())
            {
                if (coroutine.m_Routine == routine)
                {
                    coroutine.Stop();
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in m_Coroutines.ToArray())
            {
                coroutine.Stop();
            }
        }
    }
}
