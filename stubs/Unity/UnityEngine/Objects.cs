// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and their life cycle.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string _name = "";

        public string name { get => _name; set => _name = value ?? ""; }
        /// <summary>
        /// The ID comes from RuntimeHelpers.GetHashCode, which two live objects can share. Unity's
        /// instance IDs are unique among loaded objects.
        /// </summary>
        public int GetInstanceID() => RuntimeHelpers.GetHashCode(this);

        public static bool operator ==(Object a, Object b)
        {
            var aNull = a is null || a.destroyed; var bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => $"{name} ({GetType().Name})";

        /// <summary>Takes effect at the end of the frame, as in Unity.</summary>
        public static void Destroy(Object obj, float delay = 0) { if (obj) Scene.QueueDestroy(obj); }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);
        /// <summary>
        /// worldPositionStays is ignored and the call goes to the two-argument overload. In Unity
        /// it decides whether the clone keeps its world position or its local values under the
        /// parent.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => Instantiate(original, parent);
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original is Component c ? c.gameObject : original as GameObject;
            // Only GameObjects and components can be cloned here, and anything else, such as a
            // ScriptableObject, throws. Unity's Instantiate copies any Object.
            if (source == null) throw new NotSupportedException($"Instantiate of {original.GetType().Name}");
            var map = Cloner.CloneHierarchy(source);
            var copy = (GameObject)map[source];
            copy.name = source.name + "(Clone)";
            Scene.Attach(copy, parent);
            return original is GameObject ? (T)(Object)copy : (T)map[original];
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal bool isAsset, building;
        internal bool m_IsActive = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            building = true;
            AddRaw(types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            building = false;
            Scene.Roots.Add(this);
            foreach (var type in types) if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
        }
        /// <summary>Builds an object for the loader and the cloner: no messages until attached.</summary>
        internal GameObject(string name, bool rect)
        {
            this.name = name; building = true;
            AddRaw(rect ? new RectTransform() : new Transform());
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => m_IsActive;
        public bool activeInHierarchy => m_IsActive && !destroyed && !building && !isAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_IsActive == value) return;
            m_IsActive = value;
            Scene.Refresh(this);
        }

        internal Component AddRaw(Component component)
        {
            component.go = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var needed in new[] { require.m_Type0, require.m_Type1 })
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
            if (type == typeof(RectTransform) && transform is not RectTransform) return ReplaceTransform();
            var component = AddRaw((Component)Activator.CreateInstance(type, true));
            Scene.Refresh(this);
            return component;
        }

        private RectTransform ReplaceTransform()
        {
            var old = transform; var rect = new RectTransform { go = this };
            rect.Adopt(old);
            components[0] = rect;
            old.destroyed = true;
            return rect;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(this, result, includeInactive);
            return result.ToArray();
        }
        private static void Collect<T>(GameObject go, List<T> result, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy && !(go.isAsset || go.InAsset)) return;
            if (!includeInactive && !go.activeSelf) return;
            result.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform) Collect(child.gameObject, result, includeInactive);
        }
        internal bool InAsset => transform.root.gameObject.isAsset;
        /// <summary>
        /// This walks up the parents with no active check. Unity's GetComponentInParent without
        /// includeInactive returns only components on active GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public new string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => go.TryGetComponent(out component);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;
        internal bool awoken, onEnableSent, started;

        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; if (go != null) Scene.Refresh(go); }
        }
        public bool isActiveAndEnabled => m_Enabled && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        private CancellationTokenSource _destroySource;
        public CancellationToken destroyCancellationToken => (_destroySource ??= destroyed ? Cancelled() : new CancellationTokenSource()).Token;
        private static CancellationTokenSource Cancelled() { var s = new CancellationTokenSource(); s.Cancel(); return s; }
        internal void CancelDestroyToken() => _destroySource?.Cancel();
    }

    /// <summary>Finds and calls the Unity messages of a behaviour by name, as the engine does.</summary>
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo> Cache = new();

        public static void Send(Behaviour behaviour, string message)
        {
            if (behaviour is not MonoBehaviour) return;
            var key = (behaviour.GetType(), message);
            if (!Cache.TryGetValue(key, out var method))
            {
                for (var t = key.Item1; t != null && method == null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                Cache[key] = method;
            }
            if (method == null) return;
            try { method.Invoke(behaviour, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }
    }

    /// <summary>The scene: root objects in order, the life-cycle messages and deferred destruction.</summary>
    internal static class Scene
    {
        public static readonly List<GameObject> Roots = new();
        private static readonly List<Object> DestroyQueue = new();

        public static void Clear()
        {
            foreach (var root in Roots.ToList()) DestroyNow(root);
            Roots.Clear(); DestroyQueue.Clear();
        }

        /// <summary>Puts a freshly built or cloned hierarchy into the scene under parent, then sends its messages.</summary>
        public static void Attach(GameObject root, Transform parent)
        {
            foreach (var go in Walk(root)) go.building = false;
            root.isAsset = false;
            if (parent != null) root.transform.SetParentRaw(parent);
            else Roots.Add(root);
            Refresh(root);
        }

        public static IEnumerable<GameObject> Walk(GameObject root)
        {
            yield return root;
            foreach (var child in root.transform.Children.ToList())
                foreach (var go in Walk(child.gameObject)) yield return go;
        }

        public static IEnumerable<GameObject> All() => Roots.ToList().SelectMany(Walk);

        /// <summary>Brings every behaviour under root in line with its active state: Awake, OnEnable, OnDisable.</summary>
        public static void Refresh(GameObject root)
        {
            if (root.building || root.isAsset || root.destroyed || root.InAsset) return;
            foreach (var go in Walk(root))
            {
                var active = go.activeInHierarchy;
                foreach (var behaviour in go.components.OfType<Behaviour>().ToList())
                {
                    if (behaviour.destroyed || behaviour.go != go) continue;
                    if (active && !behaviour.awoken) { behaviour.awoken = true; Messages.Send(behaviour, "Awake"); }
                    var on = active && behaviour.enabled && go.activeInHierarchy && !behaviour.destroyed;
                    if (on && !behaviour.onEnableSent) { behaviour.onEnableSent = true; Messages.Send(behaviour, "OnEnable"); }
                    else if (!on && behaviour.onEnableSent) { behaviour.onEnableSent = false; Messages.Send(behaviour, "OnDisable"); }
                }
            }
        }

        public static void QueueDestroy(Object obj) { if (!DestroyQueue.Contains(obj)) DestroyQueue.Add(obj); }

        public static void FlushDestroyed()
        {
            while (DestroyQueue.Count > 0)
            {
                var batch = DestroyQueue.ToList(); DestroyQueue.Clear();
                foreach (var obj in batch) if (obj) DestroyNow(obj);
            }
        }

        public static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    var all = Walk(go).ToList();
                    foreach (var g in all) foreach (var b in g.components.OfType<Behaviour>().ToList())
                        if (b.onEnableSent) { b.onEnableSent = false; Messages.Send(b, "OnDisable"); }
                    foreach (var g in all) foreach (var b in g.components.OfType<Behaviour>().ToList())
                        if (b.awoken && !b.destroyed) { Messages.Send(b, "OnDestroy"); }
                    go.transform.SetParentRaw(null);
                    Roots.Remove(go);
                    foreach (var g in all)
                    {
                        foreach (var c in g.components) { c.destroyed = true; (c as MonoBehaviour)?.CancelDestroyToken(); }
                        g.destroyed = true;
                    }
                    break;
                case Transform:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component component:
                    if (component is Behaviour behaviour)
                    {
                        if (behaviour.onEnableSent) { behaviour.onEnableSent = false; Messages.Send(behaviour, "OnDisable"); }
                        if (behaviour.awoken) Messages.Send(behaviour, "OnDestroy");
                    }
                    component.destroyed = true;
                    (component as MonoBehaviour)?.CancelDestroyToken();
                    component.go?.components.Remove(component);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        /// <summary>Behaviours in hierarchy order that are active and enabled now.</summary>
        public static List<MonoBehaviour> Running() =>
            All().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled && !b.destroyed).ToList();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }

    public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute() { }
        /// <summary>
        /// The load type is discarded and no loadType property is offered. Unity's attribute keeps
        /// it.
        /// </summary>
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
    }
}
