// Part of the Unity stand-in: the coroutine scheduler behind MonoBehaviour.StartCoroutine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Runs coroutines: each one belongs to the behaviour it was started on, runs at once up to its first
    /// yield and then resumes in the frame loop when what it yielded is over.
    /// </summary>
    internal static class Coroutines
    {
        /// <summary>
        /// Every started coroutine is kept in one static list. Start runs the coroutine at once up
        /// to its first yield, and Step records what the yielded value waits for. Resume is called
        /// by the frame loop for each phase of the frame and steps the coroutines whose wait is
        /// over.
        /// </summary>
        internal enum WaitKind { NextFrame, Seconds, EndOfFrame, FixedUpdate, Coroutine, Custom, Operation }

        internal enum Phase { Update, EndOfFrame, FixedUpdate }

        static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner ? owner.name : "null") + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine, methodName);
            s_Running.Add(co);
            Step(co);
            return co;
        }

        /// <summary>Runs the coroutine up to its next yield and records what it waits for.</summary>
        static void Step(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, co.m_Owner);
                    Finish(co);
                    return;
                }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                co.m_WaitCoroutine = null;
                co.m_WaitCustom = null;
                co.m_WaitOperation = null;
                if (y == null)
                {
                    co.m_WaitKind = WaitKind.NextFrame;
                    co.m_WaitFrame = Time.frameCount;
                }
                else if (y is WaitForSeconds)
                {
                    co.m_WaitKind = WaitKind.Seconds;
                    co.m_WaitUntilTime = Time.time + ((WaitForSeconds)y).m_Seconds;
                    co.m_WaitFrame = Time.frameCount;
                }
                else if (y is WaitForEndOfFrame)
                {
                    co.m_WaitKind = WaitKind.EndOfFrame;
                }
                else if (y is WaitForFixedUpdate)
                {
                    co.m_WaitKind = WaitKind.FixedUpdate;
                }
                else if (y is Coroutine)
                {
                    co.m_WaitKind = WaitKind.Coroutine;
                    co.m_WaitCoroutine = (Coroutine)y;
                    co.m_WaitFrame = Time.frameCount;
                }
                else if (y is AsyncOperation)
                {
                    co.m_WaitKind = WaitKind.Operation;
                    co.m_WaitOperation = (AsyncOperation)y;
                    co.m_WaitFrame = Time.frameCount;
                }
                else if (y is CustomYieldInstruction)
                {
                    co.m_WaitKind = WaitKind.Custom;
                    co.m_WaitCustom = (IEnumerator)y;
                    co.m_WaitFrame = Time.frameCount;
                }
                else if (y is IEnumerator)
                {
                    // A nested routine runs inside this coroutine, at once.
                    co.m_Stack.Push((IEnumerator)y);
                    continue;
                }
                else
                {
                    co.m_WaitKind = WaitKind.NextFrame;
                    co.m_WaitFrame = Time.frameCount;
                }
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            co.m_Stack.Clear();
            s_Running.Remove(co);
        }

        /// <summary>Resumes every coroutine whose wait is over in this phase of the frame.</summary>
        internal static void Resume(Phase phase)
        {
            if (s_Running.Count == 0) return;
            Coroutine[] snapshot = s_Running.ToArray();
            int frame = Time.frameCount;
            foreach (Coroutine co in snapshot)
            {
                if (co.m_Done) continue;
                if (!co.m_Owner)
                {
                    Finish(co);
                    continue;
                }
                bool ready = false;
                switch (co.m_WaitKind)
                {
                    case WaitKind.NextFrame:
                        ready = phase == Phase.Update && co.m_WaitFrame < frame;
                        break;
                    case WaitKind.Seconds:
                        ready = phase == Phase.Update && Time.time >= co.m_WaitUntilTime && co.m_WaitFrame < frame;
                        break;
                    case WaitKind.EndOfFrame:
                        ready = phase == Phase.EndOfFrame;
                        break;
                    case WaitKind.FixedUpdate:
                        ready = phase == Phase.FixedUpdate;
                        break;
                    case WaitKind.Coroutine:
                        ready = phase == Phase.Update && co.m_WaitCoroutine.m_Done && co.m_WaitFrame < frame;
                        break;
                    case WaitKind.Operation:
                        ready = phase == Phase.Update && co.m_WaitOperation.isDone && co.m_WaitFrame < frame;
                        break;
                    case WaitKind.Custom:
                        if (phase == Phase.Update && co.m_WaitFrame < frame)
                        {
                            try
                            {
                                ready = !co.m_WaitCustom.MoveNext();
                            }
                            catch (Exception e)
                            {
                                Debug.LogException(e, co.m_Owner);
                                Finish(co);
                                continue;
                            }
                        }
                        break;
                }
                if (ready) Step(co);
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.m_Owner == owner) Finish(routine);
        }

        internal static void StopByName(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in s_Running.ToArray())
                if (co.m_Owner == (object)owner && co.m_MethodName == methodName) Finish(co);
        }

        internal static void StopByRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in s_Running.ToArray())
                if (co.m_Owner == (object)owner && co.m_Root == routine) Finish(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            if (s_Running.Count == 0) return;
            foreach (Coroutine co in s_Running.ToArray())
                if (co.m_Owner == (object)owner) Finish(co);
        }

        /// <summary>Number of coroutines still running (for the driver).</summary>
        internal static int Count { get { return s_Running.Count; } }
    }
}
