// Stand-in for Unity's MonoBehaviour: messages found by name, the life cycle flags, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        #region Fields
        // Every behaviour not yet destroyed, in creation order; those not started yet; the behaviours
        // declaring each message, rebuilt when the set changes.
        private static List<MonoBehaviour> _all = new List<MonoBehaviour>();
        internal static List<MonoBehaviour> _unstarted = new List<MonoBehaviour>();
        private static int _version;
        private static readonly Dictionary<string, KeyValuePair<int, MonoBehaviour[]>> _receivers = new Dictionary<string, KeyValuePair<int, MonoBehaviour[]>>();
        private static readonly Dictionary<Type, Dictionary<string, Message>> _messages = new Dictionary<Type, Dictionary<string, Message>>();

        internal bool _awoken;
        internal bool _onEnabled;
        internal bool _started;
        #endregion

        #region Coroutines
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            Coroutine._all.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine._done = true;
            }
        }

        public void StopAllCoroutines()
        {
            foreach (var coroutine in Coroutine._all)
            {
                if (coroutine._owner == this)
                {
                    coroutine._done = true;
                }
            }
        }
        #endregion

        #region Registry
        internal static void Register(MonoBehaviour behaviour)
        {
            _all.Add(behaviour);
            _unstarted.Add(behaviour);
            _version++;
        }

        internal static void Unregister(MonoBehaviour behaviour)
        {
            _all.Remove(behaviour);
            _unstarted.Remove(behaviour);
            _version++;
        }

        internal static void Clear()
        {
            _all.Clear();
            _unstarted.Clear();
            _version++;
        }

        internal static MonoBehaviour[] Receivers(string message)
        {
            KeyValuePair<int, MonoBehaviour[]> cached;
            if (!_receivers.TryGetValue(message, out cached) || cached.Key != _version)
            {
                cached = new KeyValuePair<int, MonoBehaviour[]>(_version, _all.FindAll(b => FindMessage(b.GetType(), message) != null).ToArray());
                _receivers[message] = cached;
            }
            return cached.Value;
        }
        #endregion

        #region Life cycle
        // The running state Update and the other frame messages need.
        internal bool Running
        {
            get { return _onEnabled && !_destroyed && gameObject.activeInHierarchy; }
        }

        internal void Activate()
        {
            if (_destroyed || !gameObject.activeInHierarchy)
            {
                return;
            }
            if (!_awoken)
            {
                _awoken = true;
                Call("Awake", null);
                if (_destroyed || !gameObject.activeInHierarchy)
                {
                    return;
                }
            }
            if (enabled && !_onEnabled)
            {
                _onEnabled = true;
                Call("OnEnable", null);
            }
        }

        internal void Deactivate()
        {
            if (_onEnabled)
            {
                _onEnabled = false;
                Call("OnDisable", null);
            }
            StopAllCoroutines();
        }

        internal override void OnEnabledChanged()
        {
            if (enabled)
            {
                if (gameObject.activeInHierarchy && GameObject.CanActivate)
                {
                    Activate();
                }
            }
            else if (_onEnabled)
            {
                _onEnabled = false;
                Call("OnDisable", null);
            }
        }

        // Calls the named message if this behaviour's class declares it; true if there was one.
        internal bool Call(string message, object arg)
        {
            var found = FindMessage(GetType(), message);
            if (found == null)
            {
                return false;
            }
            try
            {
                var result = found.Method.Invoke(this, found.HasArg ? new[] { arg } : null);
                // Any message that returns an IEnumerator is started as a coroutine in this stub,
                // Awake, OnEnable and Update included, while Unity runs only some messages, such
                // as Start, as coroutines and refuses Awake, OnEnable and Update.
                var routine = result as IEnumerator;
                if (routine != null && !_destroyed)
                {
                    StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        private static Message FindMessage(Type type, string name)
        {
            Dictionary<string, Message> messages;
            if (!_messages.TryGetValue(type, out messages))
            {
                messages = new Dictionary<string, Message>();
                _messages[type] = messages;
            }
            Message found;
            if (messages.TryGetValue(name, out found))
            {
                return found;
            }
            for (var t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int count = m.GetParameters().Length;
                    if (m.Name == name && count <= 1 && !m.ContainsGenericParameters)
                    {
                        found = new Message { Method = m, HasArg = count == 1 };
                        break;
                    }
                }
            }
            messages[name] = found;
            return found;
        }

        private sealed class Message
        {
            public MethodInfo Method;
            public bool HasArg;
        }
        #endregion
    }
}
