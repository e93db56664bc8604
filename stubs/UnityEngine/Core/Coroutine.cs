// Stand-in for UnityEngine.Coroutine: a running coroutine (yield it to wait for it to end).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A coroutine started by MonoBehaviour.StartCoroutine; yielding it waits until it has ended.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal readonly string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;

        // What the coroutine waits for.
        internal Coroutines.WaitKind m_WaitKind;
        internal int m_WaitFrame;
        internal float m_WaitUntilTime;
        internal Coroutine m_WaitCoroutine;
        internal IEnumerator m_WaitCustom;
        internal AsyncOperation m_WaitOperation;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner;
            m_Root = routine;
            m_MethodName = methodName;
            m_Stack.Push(routine);
        }
    }
}
