// Stands in for the engine's coroutine types: YieldInstruction, Coroutine, WaitForSeconds (scaled time),
// WaitForEndOfFrame, WaitForFixedUpdate and AsyncOperation. A Coroutine runs at once
// up to its first yield, then EngineHost's frame loop resumes it when what it waits for has come.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal bool isDone;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal const int NextFrame = 0, Seconds = 1, EndOfFrame = 3, Fixed = 4, Other = 5;

        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int waitKind, waitFrame;
        float waitUntil;
        object waitOn;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        // Marks it finished; true so it can be used inside RemoveAll.
        internal bool Stop() { done = true; return true; }

        // Whether what it waits for (other than end of frame / fixed update) has come.
        internal bool Ready()
        {
            switch (waitKind)
            {
                case NextFrame: return waitFrame < Time.frameCount;
                case Seconds: return waitFrame < Time.frameCount && Time.time + 1e-4f >= waitUntil;
                case Other: return waitOn is Coroutine c ? c.done : ((AsyncOperation)waitOn).isDone;
                default: return false;
            }
        }

        internal void Advance()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; EngineHost.routines.Remove(this); return; }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { done = true; EngineHost.routines.Remove(this); return; }
                    continue;
                }
                object y = top.Current;
                waitFrame = Time.frameCount;
                waitOn = null;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                if (y is Coroutine c) { if (c.done) continue; waitKind = Other; waitOn = c; return; }
                if (y is AsyncOperation op) { waitKind = Other; waitOn = op; return; }
                if (y is WaitForSeconds ws) { waitKind = Seconds; waitUntil = Time.time + ws.seconds; return; }
                waitKind = y is WaitForEndOfFrame ? EndOfFrame : y is WaitForFixedUpdate ? Fixed : NextFrame;
                return;
            }
        }
    }
}
