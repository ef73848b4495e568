// Stand-in for Unity's coroutines and yield instructions (not Unity's code). A coroutine runs to its
// first yield at once; later steps run each frame after Update once what it yielded is done.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingOn;
        float waitStart;
        int waitFrame;
        internal bool done;
        internal event Action Finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Stop()
        {
            if (done) return;
            done = true;
            owner?.coroutines.Remove(this);
        }

        internal bool Ready()
        {
            if (Time.frameCount <= waitFrame) return false;
            switch (waitingOn)
            {
                case WaitForSeconds w: return Time.time - waitStart >= w.seconds;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                // Every other value, null included, resumes after the next frame's Update; in
                // Unity, a WaitForEndOfFrame or WaitForFixedUpdate resumes at those points of the
                // frame instead.
                default: return true;
            }
        }

        internal void Advance()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish();
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Finish(); return; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    stack.Push(nested);
                    continue;
                }
                waitingOn = current;
                waitStart = Time.time;
                waitFrame = Time.frameCount;
                return;
            }
        }

        void Finish()
        {
            Stop();
            Finished?.Invoke();
        }
    }
}
