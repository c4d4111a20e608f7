// Plain stand-in for Unity's engine (UnityEngine): MonoBehaviour with its messages and
// coroutines, and EngineLoop, the frame loop that Unity's player runs (the host calls Tick).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _awake, _started, _live;   // _live: OnEnable called, OnDisable not yet
        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

        /// <summary>Runs the routine up to its first yield now, then once a frame after Update.
        /// Deactivating or destroying the GameObject stops it (disabling the behaviour does not).</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException("routine");
            if (_destroyed || (object)_go == null || !_go._scene || !_go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine);
            _coroutines.Add(co);
            EngineLoop.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in _coroutines) co._done = true;
            _coroutines.Clear();
        }
    }

    public sealed class Coroutine
    {
        private readonly MonoBehaviour _owner;
        private readonly List<IEnumerator> _stack = new List<IEnumerator>();
        private object _wait;
        private Coroutine _waiter;   // resumes as soon as this one ends, as in Unity
        internal int _frame;
        internal bool _done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Add(routine);
        }

        internal bool Ready
        {
            get
            {
                WWW www = _wait as WWW;
                if (www != null) return www.isDone;
                Coroutine other = _wait as Coroutine;
                return other == null || other._done;
            }
        }

        /// <summary>Resumes the innermost routine until it yields a wait; a yielded IEnumerator
        /// runs to its end first.</summary>
        internal void Step()
        {
            _frame = Time.frameCount;
            _wait = null;
            while (!_done)
            {
                IEnumerator top = _stack[_stack.Count - 1];
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(); return; }
                if (_done) return;
                if (!more)
                {
                    _stack.RemoveAt(_stack.Count - 1);
                    if (_stack.Count == 0) Finish();
                    continue;
                }
                object yielded = top.Current;
                IEnumerator nested = yielded as IEnumerator;
                if (nested != null) { _stack.Add(nested); continue; }
                Coroutine other = yielded as Coroutine;
                if (other != null && !other._done) other._waiter = this;
                _wait = yielded;
                return;
            }
        }

        private void Finish()
        {
            _done = true;
            _owner._coroutines.Remove(this);
            if (_waiter != null && !_waiter._done) _waiter.Step();
        }
    }

    public sealed class WaitForFixedUpdate { }

    /// <summary>The frame loop of the scene: the host calls Tick once a frame. Objects made with
    /// new GameObject or Instantiate are in the scene; objects read from bundles are prefabs and
    /// get no messages.</summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();


        /// <summary>One frame: pending Start, Update, coroutines, LateUpdate, then the frame
        /// count advances.</summary>
        public static void Tick(float deltaTime)
        {
            Time._delta = deltaTime;
            for (bool again = true; again;)
            {
                again = false;
                foreach (MonoBehaviour b in behaviours.ToArray())
                {
                    if (!b._live || b._started || b._destroyed) continue;
                    b._started = again = true;
                    IEnumerator routine = Call(b, "Start") as IEnumerator;
                    if (routine != null && b._live) b.StartCoroutine(routine);
                }
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b._live && b._started && !b._destroyed) Call(b, "Update");
            foreach (Coroutine co in coroutines.ToArray())
                if (!co._done && co._frame < Time.frameCount && co.Ready) co.Step();
            coroutines.RemoveAll(co => co._done);
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b._live && b._started && !b._destroyed) Call(b, "LateUpdate");
            Time.frameCount++;
        }

        /// <summary>Destroys every scene object, drops all coroutines, sets the frame count to 0 and
        /// clears Application.isQuitting. Shaders loaded from bundles stay findable.</summary>
        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray()) Object.Destroy(go);
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            Time._delta = 0;
            Time.frameCount = 0;
            Application.isQuitting = false;
        }

        /// <summary>Ticks at 1/60 s of game time, sleeping about 1 ms a frame, until done() or
        /// until `seconds` of real time have passed. Returns done().</summary>
        public static bool RunUntil(Func<bool> done, float seconds)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!done())
            {
                if (clock.Elapsed.TotalSeconds >= seconds) return done();
                Tick(1f / 60f);
                System.Threading.Thread.Sleep(1);
            }
            return true;
        }

        internal static void Unregister(MonoBehaviour b)
        {
            b.StopAllCoroutines();
            behaviours.Remove(b);
        }

        /// <summary>Puts a prefab subtree into the scene: its behaviours get Awake/OnEnable
        /// if active.</summary>
        internal static void EnterScene(GameObject root, bool asRoot)
        {
            List<GameObject> tree = root.Tree(true);
            foreach (GameObject go in tree)
            {
                go._scene = true;
                foreach (Component c in go._components)
                    if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
            }
            if (asRoot) roots.Add(root);
            RefreshTree(root);
        }

        internal static void RefreshTree(GameObject root)
        {
            foreach (GameObject go in root.Tree(true))
                foreach (Component c in go._components.ToArray())
                    if (c is MonoBehaviour) Refresh((MonoBehaviour)c);
        }

        /// <summary>Sends Awake (first time active), OnEnable or OnDisable as the behaviour's
        /// state now requires.</summary>
        internal static void Refresh(MonoBehaviour b)
        {
            GameObject go = b._go;
            if (b._destroyed || b._destroying || (object)go == null || !go._scene) return;
            bool active = go.activeInHierarchy;
            if (!active) b.StopAllCoroutines();
            if (active && !b._awake)
            {
                b._awake = true;
                Call(b, "Awake");
                if (b._destroyed || b._destroying) return;
                active = go.activeInHierarchy;
            }
            bool want = active && b._enabled;
            if (want && !b._live) { b._live = true; Call(b, "OnEnable"); }
            else if (!want && b._live) { b._live = false; Call(b, "OnDisable"); }
        }

        /// <summary>Calls the parameterless method of that name (any visibility) if the
        /// behaviour has one; an exception is logged, as Unity does.</summary>
        internal static object Call(MonoBehaviour b, string message)
        {
            Type type = b.GetType();
            MethodInfo m;
            if (!methods.TryGetValue((type, message), out m))
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(message, flags, null, Type.EmptyTypes, null);
                methods[(type, message)] = m;
            }
            if (m == null) return null;
            try { return m.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }
    }
}
