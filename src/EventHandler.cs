using System;
using System.Collections.Generic;

namespace UltimateFishmaster
{
    /// <summary>
    /// A plain listener list. Invoke calls the listeners added so far, in order, on a copy, so a
    /// listener may add or remove listeners while it runs; null listeners are skipped.
    /// </summary>
    public abstract class ListenerList<TListener> where TListener : Delegate
    {
        private List<TListener> _listeners = new List<TListener>();

        public void AddListener(TListener listener)
        {
            _listeners.Add(listener);
        }

        public void RemoveListener(TListener listener)
        {
            _listeners.Remove(listener);
        }

        public void Clear()
        {
            _listeners.Clear();
        }

        protected List<TListener> Listeners()
        {
            return _listeners.FindAll(listener => listener != null);
        }
    }

    public class EventHandler : ListenerList<Action>
    {
        public void Invoke()
        {
            foreach (Action listener in Listeners())
            {
                listener();
            }
        }
    }

    public class EventHandler<T> : ListenerList<Action<T>>
    {
        public void Invoke(T value)
        {
            foreach (Action<T> listener in Listeners())
            {
                listener(value);
            }
        }
    }

    public class EventHandler<T1, T2> : ListenerList<Action<T1, T2>>
    {
        public void Invoke(T1 value1, T2 value2)
        {
            foreach (Action<T1, T2> listener in Listeners())
            {
                listener(value1, value2);
            }
        }
    }
}
