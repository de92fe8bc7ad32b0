// Stand-in for the Unity engine, not the engine: objects, components and their message lifecycle,
// with only the members that the game's scripts call, written from those calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<Object> live = new List<Object>();
        internal bool destroyed;
        private string objectName;

        public Object()
        {
            live.Add(this);
        }

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        private static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static implicit operator bool(Object o) => Alive(o);

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return !Alive(a) && !Alive(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Equals compares references only, so a destroyed object is not Equals to null; Unity's
        /// Equals follows the same null rule as ==.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Copies a GameObject with its hierarchy under parent; fields of the copy that point inside the
        /// original hierarchy point at the copies.
        /// </summary>
        public static Object Instantiate(Object original, Transform parent)
        {
            // Only a GameObject can be copied here, and any other Object fails this cast; Unity
            // also accepts a component, copies its GameObject and returns the copied component.
            var source = (GameObject)original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = Cloner.CopyTree(source, map);
            Cloner.Remap(map);
            copy.transform.SetParent(parent);
            if (!copy.activeInHierarchy)
            {
                return copy;
            }
            foreach (var component in copy.transform.GetComponentsInChildren<Component>())
            {
                Player.Wake(component);
            }
            return copy;
        }

        /// <summary>
        /// A GameObject is disabled, then each of its awoken behaviours and its descendants' gets
        /// OnDestroy, then all of them are gone.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Everything here happens at once, where Unity waits until the end of the current
            // frame. A component passed on its own is only flagged here, while Unity removes it
            // from its GameObject and sends it OnDisable and OnDestroy.
            if (obj is GameObject go)
            {
                go.SetActive(false);
                var components = go.transform.GetComponentsInChildren<Component>(true);
                foreach (var mb in components.OfType<MonoBehaviour>().Where(b => b.awoken))
                {
                    Player.Send(mb, "OnDestroy");
                }
                foreach (var component in components)
                {
                    component.destroyed = true;
                    live.Remove(component);
                    live.Remove(component.gameObject);
                    component.gameObject.destroyed = true;
                    Player.behaviours.Remove(component as MonoBehaviour);
                }
                go.transform.SetParent(null);
            }
            obj.destroyed = true;
            live.Remove(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            // Only the MonoBehaviours that Player tracks are searched, so engine components such
            // as a Transform are never found, unlike in Unity.
            return Player.behaviours.OfType<T>().FirstOrDefault(o => ((Component)(object)o).gameObject.activeInHierarchy);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            var transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            foreach (var type in components.Where(t => t != typeof(RectTransform)))
            {
                AddComponent(type);
            }
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy =>
            !destroyed && !isAsset && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Adds what [RequireComponent] asks for first, fills null serializable fields as Unity's
        /// deserializer leaves them, and wakes the component when the object is active.
        /// </summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.type) == null)
                {
                    AddComponent(require.type);
                }
            }
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            Serializer.FillNulls(component);
            if (component is MonoBehaviour mb)
            {
                Player.behaviours.Add(mb);
            }
            if (activeInHierarchy)
            {
                Player.Wake(component);
            }
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }
            var was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy)
            {
                Player.ActiveChanged(transform, activeInHierarchy);
            }
        }

        public void SendMessage(string methodName)
        {
            // A message with no receiver is silently ignored here, where Unity's default
            // RequireReceiver option logs an error. Methods taking one argument are not found
            // either, though Unity calls them.
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                Player.Send(behaviour, methodName);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>
        /// The components of this object and its active descendants, as Unity gives them by default,
        /// or of all its descendants.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(transform, found, includeInactive);
            return found.ToArray();
        }

        private static void Collect<T>(Transform node, List<T> found, bool includeInactive)
        {
            found.AddRange(node.gameObject.components.OfType<T>());
            foreach (var child in node.children.Where(c => includeInactive || c.gameObject.activeSelf))
            {
                Collect(child, found, includeInactive);
            }
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                if (this is MonoBehaviour mb && gameObject.activeInHierarchy && mb.awoken)
                {
                    Player.Enable(mb, value);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool enableSent;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var instance = (T)Activator.CreateInstance(typeof(T), true);
            Serializer.FillNulls(instance);
            // Only Awake is sent; Unity also sends OnEnable to a new ScriptableObject.
            Player.Send(instance, "Awake");
            return instance;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 position;

        public Transform parent { get; private set; }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public Vector3 localScale { get; set; } = Vector3.one;

        public virtual Vector3 localPosition
        {
            get => position;
            set => position = value;
        }

        internal virtual void CopyFrom(Transform other)
        {
            localScale = other.localScale;
            position = other.position;
        }

        public void SetParent(Transform newParent)
        {
            var go = gameObject;
            var was = go.activeInHierarchy;
            parent?.children.Remove(this);
            // Local position and scale are kept as they are, where Unity's one-argument SetParent
            // keeps the world position and changes the local values instead.
            parent = newParent;
            parent?.children.Add(this);
            if (was != go.activeInHierarchy)
            {
                Player.ActiveChanged(this, go.activeInHierarchy);
            }
        }
    }

    /// <summary>
    /// Keeps anchors, pivot, anchoredPosition, sizeDelta, offsets and localPosition consistent with
    /// each other and with the parent's rect, as Unity does.
    /// </summary>
    public class RectTransform : Transform
    {
        private Vector2 min = new Vector2(0.5f, 0.5f);
        private Vector2 max = new Vector2(0.5f, 0.5f);
        private Vector2 position;
        private Vector2 size = new Vector2(100, 100);
        private Vector2 pivotPoint = new Vector2(0.5f, 0.5f);
        private float z;

        public Vector2 anchorMin { get => min; set { min = value; Changed(); } }
        public Vector2 anchorMax { get => max; set { max = value; Changed(); } }
        public Vector2 anchoredPosition { get => position; set { position = value; Changed(); } }
        public Vector2 sizeDelta { get => size; set { size = value; Changed(); } }
        public Vector2 pivot { get => pivotPoint; set { pivotPoint = value; Changed(); } }

        public Rect rect
        {
            get
            {
                var s = ParentSize * (max - min) + size;
                return new Rect(-s.x * pivotPoint.x, -s.y * pivotPoint.y, s.x, s.y);
            }
        }

        private Vector2 ParentSize => parent is RectTransform p ? new Vector2(p.rect.width, p.rect.height) : Vector2.zero;

        private Vector2 AnchorReference
        {
            get
            {
                if (!(parent is RectTransform p))
                {
                    return Vector2.zero;
                }
                var r = p.rect;
                var anchor = min + (max - min) * pivotPoint;
                return new Vector2(r.x + r.width * anchor.x, r.y + r.height * anchor.y);
            }
        }

        public override Vector3 localPosition
        {
            get
            {
                var p = AnchorReference + position;
                return new Vector3(p.x, p.y, z);
            }
            set
            {
                z = value.z;
                anchoredPosition = (Vector2)value - AnchorReference;
            }
        }

        public Vector2 offsetMin
        {
            get => position - size * pivotPoint;
            set
            {
                var delta = value - offsetMin;
                size -= delta;
                position += delta * (Vector2.one - pivotPoint);
                Changed();
            }
        }

        public Vector2 offsetMax
        {
            get => position + size * (Vector2.one - pivotPoint);
            set
            {
                var delta = value - offsetMax;
                size += delta;
                position += delta * pivotPoint;
                Changed();
            }
        }

        /// <summary>
        /// Unity's layout answers a change of the rect at once through an AspectRatioFitter on the object.
        /// </summary>
        private void Changed()
        {
            gameObject?.GetComponent<UI.AspectRatioFitter>()?.Fit(this, ParentSize);
        }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            var o = (RectTransform)other;
            (min, max, position, size, pivotPoint, z) = (o.min, o.max, o.position, o.size, o.pivotPoint, o.z);
        }

        internal void SetSize(int axis, float length, Vector2 parentSize)
        {
            var s = size;
            s[axis] = length - parentSize[axis] * (max[axis] - min[axis]);
            size = s;
        }
    }

    /// <summary>
    /// The Unity player's part that the host and the tests drive: messages, frames, tweens and quit.
    /// </summary>
    public static class Player
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static event Action<float> Tweens = _ => { };
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static void Send(object target, string message)
        {
            var type = target.GetType();
            if (!messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                }
                messages[(type, message)] = method;
            }
            try
            {
                method?.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                // An exception from a message reaches the caller and stops the rest of Tick, where
                // Unity logs it and goes on with the other scripts.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static void Wake(Component component)
        {
            if (!(component is MonoBehaviour mb) || mb.destroyed)
            {
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && mb.gameObject.activeInHierarchy)
            {
                Enable(mb, true);
            }
        }

        internal static void Enable(MonoBehaviour mb, bool enable)
        {
            if (mb.enableSent == enable)
            {
                return;
            }
            mb.enableSent = enable;
            Send(mb, enable ? "OnEnable" : "OnDisable");
        }

        internal static void ActiveChanged(Transform node, bool active)
        {
            foreach (var component in node.gameObject.components.ToList())
            {
                if (active)
                {
                    Wake(component);
                }
                else if (component is MonoBehaviour mb)
                {
                    Enable(mb, false);
                }
            }
            foreach (var child in node.children.Where(c => c.gameObject.activeSelf).ToList())
            {
                ActiveChanged(child, active);
            }
        }

        private static bool Runs(MonoBehaviour mb) => mb.enabled && mb.awoken && mb.gameObject.activeInHierarchy;

        /// <summary>
        /// One frame of 1/60 s: Start for the new, Update, the running tweens, LateUpdate, then the
        /// frame's input is spent.
        /// </summary>
        public static void Tick()
        {
            Time.deltaTime = 1f / 60f;
            foreach (var mb in behaviours.ToList().Where(b => Runs(b) && !b.started))
            {
                mb.started = true;
                Send(mb, "Start");
            }
            foreach (var mb in behaviours.ToList().Where(b => Runs(b) && b.started))
            {
                Send(mb, "Update");
            }
            Tweens(Time.deltaTime);
            foreach (var mb in behaviours.ToList().Where(b => Runs(b) && b.started))
            {
                Send(mb, "LateUpdate");
            }
            Input.EndFrame();
        }

        /// <summary>
        /// The player quits: the scene's objects are destroyed, then PlayerPrefs are written.
        /// </summary>
        public static void Quit()
        {
            // No OnApplicationQuit is sent before the scene is destroyed, unlike Unity.
            foreach (var root in Object.live.OfType<GameObject>().Where(go => go.transform.parent == null && !go.isAsset).ToList())
            {
                Object.Destroy(root);
            }
            PlayerPrefs.Save();
        }
    }

    internal static class Cloner
    {
        public static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            // The copy keeps the source's name, where Unity appends "(Clone)".
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            if (!source.activeSelf)
            {
                copy.SetActive(false);
            }
            map[source] = copy;
            foreach (var component in source.components)
            {
                if (component is Transform transform)
                {
                    copy.transform.CopyFrom(transform);
                    map[component] = copy.transform;
                    continue;
                }
                var target = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(target);
                if (target is MonoBehaviour mb)
                {
                    Player.behaviours.Add(mb);
                    mb.enabled = ((Behaviour)component).enabled;
                }
                map[component] = target;
                foreach (var field in Serializer.Fields(component.GetType(), component.GetType().Assembly == typeof(Object).Assembly))
                {
                    // Field values are assigned, not deep-copied, so lists and serializable class
                    // instances are shared with the original, where Unity's copy gets its own.
                    field.SetValue(target, field.GetValue(component));
                }
            }
            foreach (var child in source.transform.children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Points the copies' references into the original hierarchy, lists included, at the copies.
        /// </summary>
        public static void Remap(Dictionary<object, object> map)
        {
            foreach (var target in map.Values.OfType<MonoBehaviour>().ToList())
            {
                // Only direct fields and lists on MonoBehaviours are remapped; arrays and
                // references inside nested serializable classes keep pointing into the original,
                // unlike Unity.
                foreach (var field in Serializer.Fields(target.GetType(), target.GetType().Assembly == typeof(Object).Assembly))
                {
                    var value = field.GetValue(target);
                    if (value != null && map.TryGetValue(value, out var mapped))
                    {
                        field.SetValue(target, mapped);
                    }
                    else if (value is System.Collections.IList list && !(value is Array) && list.Cast<object>().Any(v => v != null && map.ContainsKey(v)))
                    {
                        var copy = (System.Collections.IList)Activator.CreateInstance(value.GetType());
                        foreach (var item in list)
                        {
                            copy.Add(item != null && map.TryGetValue(item, out var m) ? m : item);
                        }
                        field.SetValue(target, copy);
                    }
                }
            }
        }
    }
}
