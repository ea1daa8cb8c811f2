// Stand-in for Unity's engine (UnityEngine.Coroutine, WaitForSeconds, AsyncOperation): what coroutines yield.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Waits in scaled time: a Time.timeScale of 0 holds it.</summary>
    public sealed class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    /// <summary>isDone once the work is over (set by another thread for a web request).</summary>
    public class AsyncOperation
    {
        private volatile bool _isDone;

        public bool isDone
        {
            get { return _isDone; }
            internal set { _isDone = value; }
        }
    }

    /// <summary>
    /// A running routine: a stack of nested IEnumerators. Resumes after null (next frame), WaitForSeconds,
    /// another Coroutine (when it is over) or an AsyncOperation (when done); a yielded IEnumerator runs at once.
    /// </summary>
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour Owner;
        internal bool Done;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _wait;
        private int _frame;
        private double _until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            _stack.Push(routine);
        }

        internal bool Ready
        {
            get
            {
                switch (_wait)
                {
                    case WaitForSeconds _: return Time.frameCount > _frame && Time.Exact >= _until - 1e-6;
                    case Coroutine c: return c.Done;
                    case AsyncOperation op: return op.isDone;
                    default: return Time.frameCount > _frame;
                }
            }
        }

        internal void Advance()
        {
            while (!Done)
            {
                IEnumerator top = _stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Done = true;
                    return;
                }
                if (!more)
                {
                    _stack.Pop();
                    if (_stack.Count == 0) Done = true;
                    continue;
                }
                if (top.Current is IEnumerator inner)
                {
                    _stack.Push(inner);
                    continue;
                }
                _wait = top.Current;
                _frame = Time.frameCount;
                if (_wait is WaitForSeconds w) _until = Time.Exact + w.Seconds;
                return;
            }
        }
    }
}
