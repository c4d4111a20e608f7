// Plain stand-in for Unity's engine (UnityEngine): Object, GameObject, Component, Behaviour,
// Transform and Collider, with Object.Instantiate (copy of a hierarchy) and Object.Destroy.
// Destroy takes effect at once (Unity defers it to the end of the frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name = "";
        internal bool _destroyed;
        internal bool _destroying;

        public virtual string name { get { return _name; } set { _name = value; } }

        internal static bool IsNull(Object o) { return (object)o == null || o._destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        // Unity-style: a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj)
        {
            if (!IsNull(obj) && !obj._destroying) obj.DestroyNow();
        }

        /// <summary>
        /// Objects that are neither GameObjects nor components are only flagged as destroyed here,
        /// while Unity refuses to destroy an object that is an asset and logs an error instead.
        /// </summary>
        internal virtual void DestroyNow() { _destroyed = true; }

        internal virtual Object CloneAsset()
        {
            Object copy = (Object)MemberwiseClone();
            copy._destroyed = copy._destroying = false;
            return copy;
        }

        /// <summary>Copies a GameObject's hierarchy (or a component's GameObject, returning the
        /// copied component) into the scene; other objects are copied field by field.</summary>
        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            Component comp = original as Component;
            GameObject source = comp != null ? comp.gameObject : original as GameObject;
            if (source == null)
            {
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<Component>();
            GameObject root = GameObject.CloneTree(source, map, pairs);
            for (int i = 0; i < pairs.Count; i += 2) CopyFields(pairs[i], pairs[i + 1], map);
            root.name = source.name + "(Clone)";
            EngineLoop.EnterScene(root, true);
            return comp != null ? map[comp] : root;
        }

        // Fields declared below the engine's own classes are copied; references into the copied
        // hierarchy (also inside arrays and List<T>) point at the copies. Delegates and
        // [NonSerialized] fields keep the copy's own constructed value, as in Unity.
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            Behaviour b = from as Behaviour;
            if (b != null) ((Behaviour)to)._enabled = b._enabled;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = from.GetType(); t != null && t.Namespace != "UnityEngine"; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is Delegate) return null;
            Object o = value as Object;
            if (o != null)
            {
                Object copy;
                return map.TryGetValue(o, out copy) ? copy : o;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                if (!array.GetType().GetElementType().IsValueType)
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(Remap(item, map));
                return list;
            }
            // Other reference values, such as plain class instances or dictionaries, are shared by
            // the original and the copy, while Unity's serializer gives the copy its own instances
            // of serializable classes.
            return value;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _scene;   // false for prefabs (objects read from bundles)
        private readonly Transform _transform;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool scene)
        {
            this.name = name;
            _transform = new Transform();
            _transform._go = this;
            _components.Add(_transform);
            _scene = scene;
            if (scene) EngineLoop.roots.Add(this);
        }

        public Transform transform { get { return _transform; } }
        /// <summary>
        /// Any int is accepted here, while Unity allows only layers 0 to 31 and reports an error
        /// for other values.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; (object)t != null; t = t._parent)
                    if (!t._go._activeSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value || _destroyed) return;
            _activeSelf = value;
            EngineLoop.RefreshTree(this);
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            // A RequireComponent attribute on the type is ignored, so no required components are
            // added alongside, while Unity adds them first.
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
                throw new ArgumentException("AddComponent: " + type + " can't be added");
            Component c = (Component)Activator.CreateInstance(type, true);
            c._go = this;
            // As Unity's serializer does, public array fields start empty rather than null.
            foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (f.FieldType.IsArray && f.GetValue(c) == null)
                    f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
            _components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && _scene)
            {
                EngineLoop.behaviours.Add(mb);
                EngineLoop.Refresh(mb);
            }
            return c;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) where T : Component
        {
            foreach (GameObject go in Tree(includeInactive))
                foreach (Component c in go._components)
                    if (c is T) return (T)c;
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
        {
            var found = new List<T>();
            foreach (GameObject go in Tree(includeInactive))
                foreach (Component c in go._components)
                    if (c is T) found.Add((T)c);
            return found.ToArray();
        }

        /// <summary>This object, then its descendants depth-first; inactive ones are skipped
        /// (with their subtrees) unless includeInactive.</summary>
        internal List<GameObject> Tree(bool includeInactive)
        {
            var list = new List<GameObject>();
            if (includeInactive || activeInHierarchy) AddTree(this, includeInactive, list);
            return list;
        }

        private static void AddTree(GameObject go, bool includeInactive, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go._transform._children)
                if (includeInactive || child._go._activeSelf) AddTree(child._go, includeInactive, list);
        }

        internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<Component> pairs)
        {
            GameObject dst = new GameObject(src.name, false);
            dst.layer = src.layer;
            dst._activeSelf = src._activeSelf;
            map[src] = dst;
            map[src._transform] = dst._transform;
            dst._transform.localPosition = src._transform.localPosition;
            dst._transform.localRotation = src._transform.localRotation;
            dst._transform.localScale = src._transform.localScale;
            foreach (Component c in src._components)
            {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._go = dst;
                dst._components.Add(copy);
                map[c] = copy;
                pairs.Add(c);
                pairs.Add(copy);
            }
            foreach (Transform child in src._transform._children)
            {
                GameObject cc = CloneTree(child._go, map, pairs);
                cc._transform._parent = dst._transform;
                dst._transform._children.Add(cc._transform);
            }
            return dst;
        }

        internal override void DestroyNow()
        {
            List<GameObject> tree = Tree(true);
            foreach (GameObject go in tree) go._destroying = true;
            if (_scene)
            {
                foreach (GameObject go in tree)
                    foreach (Component c in go._components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null && mb._live) { mb._live = false; EngineLoop.Call(mb, "OnDisable"); }
                    }
                foreach (GameObject go in tree)
                    foreach (Component c in go._components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null && mb._awake) EngineLoop.Call(mb, "OnDestroy");
                    }
            }
            Transform parent = _transform._parent;
            if ((object)parent != null) parent._children.Remove(_transform);
            else EngineLoop.roots.Remove(this);
            foreach (GameObject go in tree)
            {
                foreach (Component c in go._components)
                {
                    c._destroyed = true;
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null) EngineLoop.Unregister(mb);
                }
                go._destroyed = true;
            }
        }
    }

    public class Component : Object
    {
        internal GameObject _go;

        public GameObject gameObject { get { return _go; } }
        public Transform transform { get { return (object)_go == null ? null : _go.transform; } }

        public override string name
        {
            get { return (object)_go == null ? base.name : _go.name; }
            set { if ((object)_go == null) base.name = value; else _go.name = value; }
        }

        public T GetComponent<T>() where T : Component { return _go.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) where T : Component { return _go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return _go.GetComponentsInChildren<T>(includeInactive); }

        internal override void DestroyNow()
        {
            _destroying = true;
            MonoBehaviour mb = this as MonoBehaviour;
            if (mb != null && (object)_go != null && _go._scene)
            {
                if (mb._live) { mb._live = false; EngineLoop.Call(mb, "OnDisable"); }
                if (mb._awake) EngineLoop.Call(mb, "OnDestroy");
                EngineLoop.Unregister(mb);
            }
            if ((object)_go != null) _go._components.Remove(this);
            _destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null) EngineLoop.Refresh(mb);
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        /// <summary>
        /// World position is the plain sum of local positions up the parent chain, in both the
        /// getter and the setter, while Unity also applies each parent's rotation and scale. For a
        /// parent at (1,0,0) with scale 2 and a child at local (1,0,0), this gives (2,0,0), and
        /// Unity gives (3,0,0).
        /// </summary>
        public Vector3 position
        {
            get { return (object)_parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = (object)_parent == null ? value : value - _parent.position; }
        }

        public int childCount { get { return _children.Count; } }
        public Transform GetChild(int index) { return _children[index]; }

        /// <summary>Setting keeps the local values. A prefab object put under a scene object
        /// enters the scene.</summary>
        public Transform parent
        {
            get { return _parent; }
            // Unity's parent setter keeps the world position and adjusts the local values to
            // match, unlike this stub.
            set
            {
                if (ReferenceEquals(value, _parent)) return;
                for (Transform t = value; (object)t != null; t = t._parent)
                    if (ReferenceEquals(t, this)) throw new InvalidOperationException("A transform can't be its own ancestor");
                GameObject go = _go;
                bool wasActive = go.activeInHierarchy;
                if ((object)_parent != null) _parent._children.Remove(this);
                else if (go._scene) EngineLoop.roots.Remove(go);
                _parent = value;
                if ((object)value != null) value._children.Add(this);
                else if (go._scene) EngineLoop.roots.Add(go);
                if ((object)value != null && value._go._scene && !go._scene) EngineLoop.EnterScene(go, false);
                else if (wasActive != go.activeInHierarchy) EngineLoop.RefreshTree(go);
            }
        }

        /// <summary>Finds by path of names ("a/b/c"), each a direct child of the one before.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t._children)
                    if (c.name == part) { next = c; break; }
                if ((object)next == null) return null;
                t = next;
            }
            return t;
        }

        public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }

        internal override void DestroyNow()
        {
            Debug.LogError("Can't destroy Transform component of '" + name + "'; destroy the GameObject instead.");
        }
    }

    /// <summary>
    /// Collider has no members in this stub, while Unity's Collider exposes members such as
    /// enabled, isTrigger and bounds.
    /// </summary>
    public class Collider : Component { }

    public class BoxCollider : Collider { }
}
