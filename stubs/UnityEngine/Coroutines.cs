// Stand-in for Unity's coroutine types: YieldInstruction, WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame,
// Coroutine, AsyncOperation.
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
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    // Runs nested, a frame at a time, until the seconds have passed in unscaled time.
    public sealed class WaitForSecondsRealtime : IEnumerator
    {
        private readonly float _end;

        public WaitForSecondsRealtime(float seconds)
        {
            _end = Time.realtimeSinceStartup + seconds;
        }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return Time.realtimeSinceStartup < _end - EngineHost.Epsilon;
        }

        public void Reset()
        {
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// Has no isDone or progress, so yielding one resumes on the next frame, where Unity waits
    /// until the operation is finished.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        #region Fields
        // Every coroutine still running, in start order.
        internal static List<Coroutine> _all = new List<Coroutine>();

        internal readonly MonoBehaviour _owner;
        internal bool _done;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private int _resumeFrame;
        private float _resumeTime;
        private bool _endOfFrame;
        private Coroutine _waitFor;
        #endregion

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Push(routine);
        }

        // Runs the routine to its next yield; a yielded IEnumerator runs nested at once.
        internal void Step()
        {
            while (!_done)
            {
                var top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    _done = true;
                    return;
                }
                if (!moved)
                {
                    _stack.Pop();
                    if (_stack.Count == 0)
                    {
                        _done = true;
                        ResumeWaiters();
                    }
                    continue;
                }
                var nested = top.Current as IEnumerator;
                if (nested != null)
                {
                    _stack.Push(nested);
                    continue;
                }
                Wait(top.Current);
                return;
            }
        }

        // A routine waiting on this one goes on as soon as this one ends.
        private void ResumeWaiters()
        {
            foreach (var coroutine in _all.ToArray())
            {
                if (coroutine._waitFor == this && !coroutine._done && coroutine._owner != null && coroutine._owner.gameObject.activeInHierarchy)
                {
                    coroutine._waitFor = null;
                    coroutine.Step();
                }
            }
        }

        private void Wait(object instruction)
        {
            _resumeFrame = Time.frameCount + 1;
            _resumeTime = 0f;
            _endOfFrame = instruction is WaitForEndOfFrame;
            _waitFor = instruction as Coroutine;
            if (_endOfFrame)
            {
                _resumeFrame = Time.frameCount;
            }
            var seconds = instruction as WaitForSeconds;
            if (seconds != null)
            {
                _resumeTime = Time.time + seconds._seconds;
            }
        }

        private bool Ready(bool endOfFrame)
        {
            if (_endOfFrame || endOfFrame)
            {
                return _endOfFrame && endOfFrame && Time.frameCount >= _resumeFrame;
            }
            if (Time.frameCount < _resumeFrame)
            {
                return false;
            }
            if (_waitFor != null)
            {
                return _waitFor._done;
            }
            return Time.time >= _resumeTime - EngineHost.Epsilon;
        }

        // One pass over the coroutines for the frame's coroutine phase or its end-of-frame phase.
        internal static void RunAll(bool endOfFrame)
        {
            foreach (var coroutine in _all.ToArray())
            {
                if (coroutine._done)
                {
                    continue;
                }
                if (coroutine._owner == null || !coroutine._owner.gameObject.activeInHierarchy)
                {
                    coroutine._done = true;
                }
                else if (coroutine.Ready(endOfFrame))
                {
                    coroutine.Step();
                }
            }
            _all.RemoveAll(c => c._done);
        }
    }
}
