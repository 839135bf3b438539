// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour: the messages that Unity calls by name, coroutines and Invoke.
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        GameObject _gameObject;
        internal bool _awoken;

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject.transform; } }
        public override string name { get { return _gameObject != null ? _gameObject.name : base.name; } set { if (_gameObject != null) _gameObject.name = value; else base.name = value; } }

        internal void Attach(GameObject go) { _gameObject = go; }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return _gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return _gameObject.GetComponentsInParent<T>(includeInactive); }
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { _gameObject.SendMessage(methodName, value, options); }

        internal virtual bool IsEnabled { get { return true; } }

        internal void Activate()
        {
            if (_destroyed || !_gameObject.CanActivate) return;
            if (!_awoken)
            {
                _awoken = true;
                Messages.Call(this, "Awake");
                if (_destroyed || !_gameObject.activeInHierarchy) return;
            }
            if (IsEnabled) Messages.Call(this, "OnEnable");
        }

        internal void Deactivate()
        {
            if (_awoken && IsEnabled) Messages.Call(this, "OnDisable");
        }

        internal void DestroyNow()
        {
            if (_destroyed) return;
            // Destroying a Transform here destroys its whole object; Unity refuses instead,
            // logging that destroying the transform component is not allowed.
            if (this is Transform) { _gameObject.DestroyNow(); return; }
            if (_gameObject.activeInHierarchy) Deactivate();
            Destroyed();
            _gameObject._components.Remove(this);
        }

        internal void Destroyed()
        {
            if (_awoken) Messages.Call(this, "OnDestroy");
            EngineLoop.StopCoroutinesOf(this);
            _destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                bool active = !_destroyed && gameObject != null && gameObject.activeInHierarchy;
                if (!value && active && _awoken) Messages.Call(this, "OnDisable");
                _enabled = value;
                if (value && active) { if (!_awoken) Activate(); else Messages.Call(this, "OnEnable"); }
            }
        }

        public bool isActiveAndEnabled { get { return _enabled && !_destroyed && gameObject.activeInHierarchy; } }

        internal override bool IsEnabled { get { return _enabled; } }
        internal void CopyEnabled(Behaviour from) { _enabled = from._enabled; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!"); return null; }
            return EngineLoop.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine) { EngineLoop.Stop(routine); }
        public void StopCoroutine(IEnumerator routine) { EngineLoop.Stop(this, routine); }
        public void StopAllCoroutines() { EngineLoop.StopCoroutinesOf(this); }

        public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { EngineLoop.CancelInvoke(this, null); }

        public static void print(object message) { Debug.Log(message); }
    }
}
