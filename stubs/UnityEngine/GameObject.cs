// Stand-in for UnityEngine.GameObject: components, activation, messages and cloning.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();

        internal readonly List<Component> _components = new List<Component>();
        internal bool _dontDestroy;
        bool _activeSelf = true;

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept here, while Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy { get { return _activeSelf && !_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            EngineLoop.BeforeSceneLoad();
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.Attach(this);
            _components.Add(transform);
            All.Add(this);
            foreach (var type in components) if (type != typeof(RectTransform)) AddComponent(type);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(require.m_Type0) == null) AddComponent(require.m_Type0);
            var component = (Component)Activator.CreateInstance(type, true);
            component.Attach(this);
            if (component is Transform replacement)
            {
                if (transform.GetType() == type) return transform;
                transform.ReplaceWith(replacement);
                _components[0] = transform = replacement;
                return replacement;
            }
            _components.Add(component);
            if (activeInHierarchy) component.Activate();
            return component;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return _components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c)); }
        public T[] GetComponents<T>() { return _components.Where(c => !c._destroyed && c is T).Cast<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return SelfAndDescendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray(); }
        public T GetComponentInParent<T>() { return GetComponentsInParent<T>().FirstOrDefault(); }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.GetComponents<T>());
            return found.ToArray();
        }

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform.Children.ToArray())
                foreach (var g in child.gameObject.SelfAndDescendants(includeInactive)) yield return g;
        }

        public void SetActive(bool value)
        {
            if (value == _activeSelf) return;
            bool wasActive = activeInHierarchy;
            var leaving = !value && wasActive ? SelfAndDescendants(false).ToArray() : new GameObject[0];
            _activeSelf = value;
            foreach (var g in leaving) g.Deactivate();
            if (value && activeInHierarchy) foreach (var g in SelfAndDescendants(false).ToArray()) g.ActivateComponents();
        }

        void ActivateComponents() { foreach (var c in _components.ToArray()) c.Activate(); }

        void Deactivate()
        {
            foreach (var c in _components.ToArray()) c.Deactivate();
            EngineLoop.StopCoroutinesOf(this);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (var c in _components.ToArray())
                if (c is MonoBehaviour mb && !c._destroyed) received |= Messages.Send(mb, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// A name holding a slash is matched whole here, while Unity reads it as a path through the
        /// hierarchy.
        /// </summary>
        public static GameObject Find(string name) { return All.FirstOrDefault(g => g.activeInHierarchy && g.name == name); }
        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) { return All.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }

        internal void DestroyNow()
        {
            if (_destroyed) return;
            foreach (var child in transform.Children.ToArray()) child.gameObject.DestroyNow();
            bool active = activeInHierarchy;
            foreach (var c in _components.ToArray().Reverse())
            {
                if (active) c.Deactivate();
                c.Destroyed();
            }
            EngineLoop.StopCoroutinesOf(this);
            transform.DetachFromParent();
            _destroyed = true;
            All.Remove(this);
        }

        internal GameObject Clone()
        {
            var remap = new Dictionary<Object, Object>();
            var copy = CloneTree(this, null, remap);
            foreach (var pair in remap)
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, pair.Value, remap);
                    if (from is Behaviour fb) ((Behaviour)pair.Value).CopyEnabled(fb);
                }
                else if (pair.Key is Transform ft) ((Transform)pair.Value).CopyLocal(ft);
            copy.name = name + "(Clone)";
            copy.ActivateTree();
            return copy;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> remap)
        {
            var copy = new GameObject(original.name, original.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes) { tag = original.tag, layer = original.layer, _activeSelf = original._activeSelf };
            copy._pendingActivation = true;
            remap[original] = copy;
            remap[original.transform] = copy.transform;
            if (parent != null) copy.transform.SetParentQuiet(parent);
            foreach (var c in original._components)
            {
                if (c is Transform || c._destroyed) continue;
                var component = (Component)Activator.CreateInstance(c.GetType(), true);
                component.Attach(copy);
                copy._components.Add(component);
                remap[c] = component;
            }
            foreach (var child in original.transform.Children) CloneTree(child.gameObject, copy.transform, remap);
            return copy;
        }

        internal bool _pendingActivation;

        void ActivateTree()
        {
            var all = SelfAndDescendants(true).ToArray();
            foreach (var g in all) g._pendingActivation = false;
            foreach (var g in all) if (g.activeInHierarchy) g.ActivateComponents();
        }

        internal bool CanActivate { get { return !_pendingActivation && activeInHierarchy; } }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
