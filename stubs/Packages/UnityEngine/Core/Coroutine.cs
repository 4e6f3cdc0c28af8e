// Stand-in for Unity's coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>A running coroutine: a stack of enumerators (nested IEnumerators run inside their caller).</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        private object m_Waiting;
        private double m_ResumeAt;
        internal bool m_Done;

        /// <summary>The frame this coroutine last ran in: it resumes at the earliest in the next one.</summary>
        internal int m_LastFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_Stack.Push(routine);
        }

        internal bool Ready
        {
            get
            {
                switch (m_Waiting)
                {
                    case WaitForSeconds wait:
                        return Time.s_Time + 1e-6 >= m_ResumeAt;
                    case Coroutine other:
                        return other.m_Done;
                    case AsyncOperation operation:
                        return operation.IsDone;
                    default:
                        return true;
                }
            }
        }

        /// <summary>Runs the coroutine until it yields something to wait for, or ends.</summary>
        internal void Step()
        {
            m_LastFrame = Time.s_FrameCount;
            m_Waiting = null;
            while (!m_Done)
            {
                if (m_Stack.Count == 0)
                {
                    Stop();
                    return;
                }
                IEnumerator top = m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (m_Done)
                {
                    return;
                }
                if (!moved)
                {
                    m_Stack.Pop();
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds wait:
                        m_Waiting = wait;
                        m_ResumeAt = Time.s_Time + wait.m_Seconds;
                        return;
                    case Coroutine other:
                        if (other.m_Done)
                        {
                            continue;
                        }
                        m_Waiting = other;
                        return;
                    case AsyncOperation operation:
                        m_Waiting = operation;
                        return;
                    case IEnumerator nested:
                        m_Stack.Push(nested);
                        continue;
                    default:
                        return;
                }
            }
        }

        internal void Stop()
        {
            m_Done = true;
            m_Stack.Clear();
            m_Owner.m_Coroutines.Remove(this);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>Waits while keepWaiting is true, checked once a frame.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting => !m_Predicate();
    }

    /// <summary>
    /// An operation that finishes later (a scene load, a web request); a coroutine yielding it waits for it.
    /// A derived operation overrides IsDone, or calls SetDone.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        private volatile bool m_IsDone;

        internal AsyncOperation()
        {
        }

        internal virtual bool IsDone => m_IsDone;

        internal void SetDone() => m_IsDone = true;
    }
}
