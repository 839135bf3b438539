// Stand-in for UnityEngine.Events: events whose listeners are added by code (or by a test, as the editor would wire them).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> Listeners = new List<Delegate>();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Listeners.Add(call); }
        public void RemoveListener(UnityAction call) { Listeners.Remove(call); }
        /// <summary>
        /// Only the listeners in this list are called, unlike Unity's UnityEvent, which also calls
        /// the persistent listeners saved with the event.
        /// </summary>
        public void Invoke() { foreach (UnityAction listener in Listeners.ToArray()) listener(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Listeners.Remove(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> listener in Listeners.ToArray()) listener(arg0); }
    }
}
