// Stand-in for Unity's UnityEngine.Events: UnityEvent and UnityAction delegates.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    /// <summary>Listener list shared by the event types; Invoke calls a copy, so listeners may change it.</summary>
    public abstract class UnityEventBase
    {
        private readonly List<System.Delegate> _listeners = new List<System.Delegate>();

        protected void Add(System.Delegate call) { _listeners.Add(call); }
        protected void Remove(System.Delegate call) { _listeners.Remove(call); }
        protected System.Delegate[] Calls() { return _listeners.ToArray(); }
    }

    /// <summary>
    /// Holds runtime listeners only; Unity's UnityEvent also keeps persistent listeners set in the
    /// inspector and has RemoveAllListeners.
    /// </summary>
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }

        public void Invoke()
        {
            foreach (var call in Calls())
            {
                ((UnityAction)call)();
            }
        }
    }

    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { Remove(call); }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            foreach (var call in Calls())
            {
                ((UnityAction<T0, T1, T2>)call)(arg0, arg1, arg2);
            }
        }
    }
}
