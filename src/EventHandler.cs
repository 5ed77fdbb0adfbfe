using System;
using System.Collections.Generic;

namespace UltimateFishmaster
{
    /// <summary>
    /// A plain listener list. Invoke calls the listeners added so far, in order, on a copy, so a
    /// listener may add or remove listeners while it runs; null listeners are skipped.
    /// </summary>
    public class EventHandler
    {
        private List<Action> _listeners = new List<Action>();

        public void AddListener(Action listener)
        {
            _listeners.Add(listener);
        }

        public void RemoveListener(Action listener)
        {
            _listeners.Remove(listener);
        }

        public void Clear()
        {
            _listeners.Clear();
        }

        public void Invoke()
        {
            foreach (Action listener in _listeners.ToArray())
            {
                if (listener != null)
                {
                    listener();
                }
            }
        }
    }

    public class EventHandler<T>
    {
        private List<Action<T>> _listeners = new List<Action<T>>();

        public void AddListener(Action<T> listener)
        {
            _listeners.Add(listener);
        }

        public void RemoveListener(Action<T> listener)
        {
            _listeners.Remove(listener);
        }

        public void Clear()
        {
            _listeners.Clear();
        }

        public void Invoke(T value)
        {
            foreach (Action<T> listener in _listeners.ToArray())
            {
                if (listener != null)
                {
                    listener(value);
                }
            }
        }
    }

    public class EventHandler<T1, T2>
    {
        private List<Action<T1, T2>> _listeners = new List<Action<T1, T2>>();

        public void AddListener(Action<T1, T2> listener)
        {
            _listeners.Add(listener);
        }

        public void RemoveListener(Action<T1, T2> listener)
        {
            _listeners.Remove(listener);
        }

        public void Clear()
        {
            _listeners.Clear();
        }

        public void Invoke(T1 value1, T2 value2)
        {
            foreach (Action<T1, T2> listener in _listeners.ToArray())
            {
                if (listener != null)
                {
                    listener(value1, value2);
                }
            }
        }
    }
}
