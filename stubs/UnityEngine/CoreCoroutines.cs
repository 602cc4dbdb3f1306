// Stand-in for UnityEngine's coroutine machinery (engine not available here): Coroutine, the yield instructions and
// AsyncOperation; the frame loop resumes each routine in the phase its last yield asks for.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    /// <summary>
    /// Unity's AsyncOperation also raises a completed event when it finishes; this stub has no such
    /// event, so code can only poll isDone or yield the operation.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;
        internal float m_Progress;

        public bool isDone
        {
            get { return m_Done; }
        }

        public float progress
        {
            get { return m_Done ? 1f : m_Progress; }
        }

        public int priority { get; set; }

        public bool allowSceneActivation { get; set; } = true;
    }

    internal enum WaitKind
    {
        NextFrame,
        Seconds,
        EndOfFrame,
        FixedUpdate,
        Nested,
        Async,
        Custom,
        Running
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal WaitKind kind = WaitKind.Running;
        internal int yieldFrame;
        internal int yieldEndPass;
        internal int yieldFixedPass;
        internal double resumeAt;
        internal object waitOn;
        internal List<Coroutine> waiters;

        internal Coroutine()
        {
        }
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> All = new List<Coroutine>();
        internal static int EndPass;
        internal static int FixedPass;

        internal static void Clear()
        {
            All.Clear();
            EndPass = 0;
            FixedPass = 0;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (owner._destroyed || owner._gameObject == null || !owner._gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.owner = owner;
            c.routine = routine;
            c.methodName = methodName;
            All.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopMatching(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in All.ToArray())
            {
                if (!c.done && ReferenceEquals(c.owner, owner) && match(c))
                {
                    Finish(c, false);
                }
            }
        }

        internal static void StopOwner(MonoBehaviour owner)
        {
            StopMatching(owner, c => true);
        }

        private static void Finish(Coroutine c, bool resumeWaiters)
        {
            c.done = true;
            c.kind = WaitKind.Running;
            All.Remove(c);
            List<Coroutine> waiters = c.waiters;
            c.waiters = null;
            if (waiters != null)
            {
                foreach (Coroutine w in waiters)
                {
                    if (!w.done)
                    {
                        if (resumeWaiters)
                        {
                            Advance(w);
                        }
                        else
                        {
                            w.kind = WaitKind.NextFrame;
                            w.yieldFrame = Time.frameCount;
                        }
                    }
                }
            }
        }

        private static bool OwnerAlive(Coroutine c)
        {
            MonoBehaviour o = c.owner;
            return !o._destroyed && o._gameObject != null && !o._gameObject._destroyed && o._gameObject.activeInHierarchy;
        }

        internal static void Advance(Coroutine c)
        {
            if (c.done)
            {
                return;
            }
            if (!OwnerAlive(c))
            {
                Finish(c, false);
                return;
            }
            c.kind = WaitKind.Running;
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Finish(c, false);
                return;
            }
            if (c.done)
            {
                return;
            }
            if (!more)
            {
                Finish(c, true);
                return;
            }
            SetWait(c, c.routine.Current);
        }

        private static void SetWait(Coroutine c, object y)
        {
            c.yieldFrame = Time.frameCount;
            c.waitOn = y;
            if (y is WaitForSeconds)
            {
                c.kind = WaitKind.Seconds;
                c.resumeAt = Time.s_Time + ((WaitForSeconds)y).m_Seconds;
            }
            else if (y is WaitForEndOfFrame)
            {
                c.kind = WaitKind.EndOfFrame;
                c.yieldEndPass = EndPass;
            }
            else if (y is WaitForFixedUpdate)
            {
                c.kind = WaitKind.FixedUpdate;
                c.yieldFixedPass = FixedPass;
            }
            else if (y is Coroutine)
            {
                Coroutine inner = (Coroutine)y;
                if (inner.done)
                {
                    c.kind = WaitKind.NextFrame;
                }
                else
                {
                    c.kind = WaitKind.Nested;
                    if (inner.waiters == null)
                    {
                        inner.waiters = new List<Coroutine>();
                    }
                    inner.waiters.Add(c);
                }
            }
            else if (y is AsyncOperation)
            {
                c.kind = WaitKind.Async;
            }
            else if (y is CustomYieldInstruction)
            {
                c.kind = WaitKind.Custom;
            }
            else if (y is IEnumerator)
            {
                Coroutine inner = Start(c.owner, (IEnumerator)y, null);
                if (c.done)
                {
                    return;
                }
                if (inner == null || inner.done)
                {
                    c.kind = WaitKind.NextFrame;
                    c.yieldFrame = Time.frameCount;
                }
                else
                {
                    c.kind = WaitKind.Nested;
                    if (inner.waiters == null)
                    {
                        inner.waiters = new List<Coroutine>();
                    }
                    inner.waiters.Add(c);
                }
            }
            else
            {
                c.kind = WaitKind.NextFrame;
            }
        }

        private static bool Ready(Coroutine c)
        {
            int frame = Time.frameCount;
            switch (c.kind)
            {
                case WaitKind.NextFrame:
                    return frame > c.yieldFrame;
                case WaitKind.Seconds:
                    return frame > c.yieldFrame && Time.s_Time + 1e-6 >= c.resumeAt;
                case WaitKind.Async:
                    return frame > c.yieldFrame && ((AsyncOperation)c.waitOn).isDone;
                case WaitKind.Custom:
                    bool keep;
                    try
                    {
                        keep = ((CustomYieldInstruction)c.waitOn).keepWaiting;
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        keep = false;
                    }
                    return frame > c.yieldFrame && !keep;
                default:
                    return false;
            }
        }

        // The phase after Update: routines waiting on null, seconds, an AsyncOperation or a custom instruction.
        internal static void RunUpdatePhase()
        {
            foreach (Coroutine c in All.ToArray())
            {
                if (c.done)
                {
                    continue;
                }
                if (!OwnerAlive(c))
                {
                    Finish(c, false);
                    continue;
                }
                if (c.kind != WaitKind.Nested && c.kind != WaitKind.EndOfFrame && c.kind != WaitKind.FixedUpdate && c.kind != WaitKind.Running && Ready(c))
                {
                    Advance(c);
                }
            }
        }

        internal static void RunFixedPhase()
        {
            FixedPass++;
            foreach (Coroutine c in All.ToArray())
            {
                if (!c.done && c.kind == WaitKind.FixedUpdate && c.yieldFixedPass < FixedPass)
                {
                    Advance(c);
                }
            }
        }

        internal static void RunEndOfFramePhase()
        {
            EndPass++;
            foreach (Coroutine c in All.ToArray())
            {
                if (!c.done && c.kind == WaitKind.EndOfFrame && c.yieldEndPass < EndPass)
                {
                    Advance(c);
                }
            }
        }
    }
}
