// Stand-in for the engine's player loop (UnityEngine): lifecycle messages, coroutines, time,
// destruction, Instantiate and the frame loop that the host calls (Engine.RunFrame). Nothing renders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public class WaitForSecondsRealtime : YieldInstruction { internal readonly float seconds; public WaitForSecondsRealtime(float time) { seconds = time; } }
    public class WaitForFixedUpdate : YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;          // what the coroutine waits on
        internal float resumeAt;       // scaled or real time for the timed waits
        internal int yieldedFrame;
        internal bool done;
    }

    public static class Time
    {
        static float scale = 1;
        internal static bool inFixed;
        internal static float scaledTime, fixedT, unscaledT, unscaledDt;
        public static float timeScale { get => scale; set => scale = Math.Max(0, value); }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime => inFixed ? fixedDeltaTime : unscaledDt * scale;
        public static float time => inFixed ? fixedT : scaledTime;
        /// <summary>
        /// unscaledTime and realtimeSinceStartup both give the sum of the dt values passed to
        /// RunFrame. So realtimeSinceStartup stays fixed within a frame and does not follow the
        /// wall clock, unlike Unity, where it reads the real clock at each call.
        /// </summary>
        public static float unscaledTime => unscaledT;
        public static float realtimeSinceStartup => unscaledT;
        public static int frameCount { get; internal set; }
    }

    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> behaviours = new List<Component>();
        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<(Object obj, float at)> delayedDestroys = new List<(Object, float)>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static List<GameObject> deferred;

        /// <summary>Exceptions thrown by the game's scripts; the engine logs them and goes on, as the real one does.</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();
        public static bool quitRequested;
        internal static int pendingScene = -1;

        // ---- registry ----
        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (deferred != null) { deferred.Add(go); go.building = true; }
        }
        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(o => !o.destroyed && !o.transform.root.gameObject.isAsset).ToArray();

        /// <summary>Makes an object a prefab: out of the scene, never awake, found or unloaded; its copies are live.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            ChangeActivity(go, () => go.isAsset = true);
            return go;
        }

        /// <summary>Runs build with Awake/OnEnable held back until all of it is made, as a scene load does.</summary>
        public static void Build(Action build)
        {
            var outer = deferred;
            deferred = new List<GameObject>();
            var made = deferred;
            try { build(); }
            finally { deferred = outer; }
            foreach (var go in made) go.building = false;
            foreach (var go in made) if (!go.destroyed && go.activeInHierarchy) Activate(go);
        }

        // ---- components and lifecycle ----
        internal static Component Attach(GameObject go, Type type, bool lifecycle)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            SerializedFields.InitFields(c);
            if (c is Transform t && go.transform != null)
            {
                // a RectTransform takes the place of the plain Transform
                var old = go.transform;
                t.localPosition = old.localPosition; t.localRotation = old.localRotation; t.localScale = old.localScale;
                foreach (var child in old.children.ToArray()) child.SetParent(t, false);
                var p = old.parent;
                old.SetParent(null, false);
                go.components.Remove(old);
                go.components.Insert(0, t);
                go.transform = t;
                t.SetParent(p, false);
                return t;
            }
            go.components.Add(c);
            if (c is Behaviour) behaviours.Add(c);
            if (lifecycle && !go.building && go.activeInHierarchy) Activate(c);
            return c;
        }

        static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToArray()) if (go.activeInHierarchy) Activate(c);
        }
        static void Activate(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (c is Behaviour b && b.enabled && !b.enableCalled && b.gameObject.activeInHierarchy)
            {
                b.enableCalled = true;
                Call(b, "OnEnable");
            }
        }
        static void Deactivate(Component c)
        {
            if (c is Behaviour b && b.enableCalled)
            {
                b.enableCalled = false;
                // Disabling only the behaviour, through EnabledChanged, also stops its coroutines
                // here. Unity stops them only when the GameObject is deactivated or the behaviour
                // is destroyed.
                if (b is MonoBehaviour m) m.StopAllCoroutines();
                Call(b, "OnDisable");
            }
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToArray())
                foreach (var g in Tree(child.gameObject)) yield return g;
        }

        internal static void ChangeActivity(GameObject go, Action change)
        {
            var before = Tree(go).Select(g => (g, g.activeInHierarchy)).ToList();
            change();
            if (go.building) return;
            foreach (var (g, was) in before)
            {
                bool now = g.activeInHierarchy;
                if (was == now) continue;
                foreach (var c in g.components.ToArray())
                {
                    if (now && g.activeInHierarchy) Activate(c);
                    else if (!now) Deactivate(c);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Activate(b); else Deactivate(b);
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }

        static object Call(Component c, string name, object arg = null)
        {
            var m = Find(c.GetType(), name);
            if (m == null) return null;
            try
            {
                var ps = m.GetParameters();
                object r = m.Invoke(c, ps.Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
                return r;
            }
            catch (TargetInvocationException ex) { LogException(ex.InnerException ?? ex); return null; }
        }

        internal static void LogException(Exception ex)
        {
            exceptions.Add(ex);
            Debug.LogError(ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace);
        }

        internal static void SendMessage(GameObject go, string methodName, object value)
        {
            // The message goes to every MonoBehaviour, even on an inactive object, and a missing
            // receiver is silent. Unity sends nothing to inactive objects and by default logs an
            // error when no method takes the message.
            foreach (var c in go.components.ToArray()) if (c is MonoBehaviour && !c.destroyed) Call(c, methodName, value);
        }

        // ---- destruction ----
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj == null) return;
            if (t > 0) delayedDestroys.Add((obj, Time.time + t));
            else if (!pendingDestroys.Contains(obj)) pendingDestroys.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                // the whole tree is disabled before anything in it is destroyed
                var tree = Tree(go).ToList();
                foreach (var g in tree) if (g.activeInHierarchy) foreach (var c in g.components.ToArray()) Deactivate(c);
                foreach (var g in tree)
                {
                    foreach (var c in g.components.ToArray()) DestroyComponent(c);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.SetParent(null, false);
            }
            else if (obj is Transform tr) DestroyNow(tr.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c.gameObject.activeInHierarchy) Deactivate(c);
            if (c is MonoBehaviour m) m.StopAllCoroutines();
            if (c.awoken) Call(c, "OnDestroy");
            c.destroyed = true;
            behaviours.Remove(c);
        }

        // ---- Instantiate ----
        internal static T Clone<T>(T original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return (T)SerializedFields.CopyPlain(original);
            var map = new Dictionary<object, object>();
            GameObject copy = null;
            Build(() =>
            {
                copy = CloneTree(src, map);
                copy.name = src.name + "(Clone)";
                if (parent != null) copy.transform.SetParent(parent, worldStays && pos == null);
                if (pos != null) { copy.transform.position = pos.Value; copy.transform.rotation = rot.Value; }
                foreach (var pair in map)
                    if (pair.Key is Component from && !(from is Transform)) SerializedFields.CopyFields(from, pair.Value, map);
            });
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            map[src] = go;
            foreach (var c in src.components)
            {
                Component n = c is Transform ? (c.GetType() == typeof(Transform) ? go.transform : Attach(go, c.GetType(), false)) : Attach(go, c.GetType(), false);
                map[c] = n;
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
            }
            var st = src.transform;
            go.transform.localPosition = st.localPosition; go.transform.localRotation = st.localRotation; go.transform.localScale = st.localScale;
            if (st is RectTransform sr && go.transform is RectTransform dr) { dr.sizeDelta = sr.sizeDelta; dr.pivot = sr.pivot; }
            foreach (var child in st.children) CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            if (!src.activeSelf) go.SetActive(false);
            return go;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            owner.coroutines.Add(co);
            running.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co == null || co.done) return;
            Finish(co);
        }
        static void Finish(Coroutine co)
        {
            co.done = true;
            co.owner.coroutines.Remove(co);
            running.Remove(co);
        }

        static void Step(Coroutine co)
        {
            co.wait = null;
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { LogException(ex); Finish(co); return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested && !(cur is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
                co.wait = cur;
                co.yieldedFrame = Time.frameCount;
                if (cur is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                else if (cur is WaitForSecondsRealtime r) co.resumeAt = Time.realtimeSinceStartup + r.seconds;
                return;
            }
        }

        static bool Ready(Coroutine co, string phase)
        {
            switch (co.wait)
            {
                case WaitForFixedUpdate _: return phase == "fixed";
                case WaitForEndOfFrame _: return phase == "end";
                case WaitForSeconds _: return phase == "update" && Time.time >= co.resumeAt;
                case WaitForSecondsRealtime _: return phase == "update" && Time.realtimeSinceStartup >= co.resumeAt;
                case CustomYieldInstruction y: return phase == "update" && !y.keepWaiting;
                case Coroutine other: return phase == "update" && other.done;
                default: return phase == "update" && co.yieldedFrame < Time.frameCount;
            }
        }

        static void ResumeCoroutines(string phase)
        {
            foreach (var co in running.ToArray())
                if (!co.done && Ready(co, phase)) Step(co);
        }

        // ---- the frame ----
        static Component[] Live() => behaviours.Where(b => !b.destroyed && ((Behaviour)b).isActiveAndEnabled).ToArray();

        static void RunStarts()
        {
            foreach (var b in Live())
                if (!b.started && b.awoken) { b.started = true; Call(b, "Start"); }
        }

        static void CallAll(string name)
        {
            foreach (var b in Live())
                if (b.started && !b.destroyed && ((Behaviour)b).isActiveAndEnabled) Call(b, name);
        }

        /// <summary>Runs one frame of dt unscaled seconds: fixed steps, Update, coroutines, LateUpdate, destroys, scene load.</summary>
        public static void RunFrame(float dt = 1f / 60f)
        {
            Time.frameCount++;
            Time.unscaledDt = dt;
            Time.unscaledT += dt;
            RunStarts();
            Time.scaledTime += dt * Time.timeScale;
            while (Time.fixedT + Time.fixedDeltaTime <= Time.scaledTime + 1e-6f)
            {
                Time.fixedT += Time.fixedDeltaTime;
                Time.inFixed = true;
                try
                {
                    CallAll("FixedUpdate");
                    Physics2D.Step(Time.fixedDeltaTime);
                    ResumeCoroutines("fixed");
                }
                finally { Time.inFixed = false; }
            }
            CallAll("Update");
            ResumeCoroutines("update");
            foreach (var d in delayedDestroys.ToArray())
                if (Time.time >= d.at) { delayedDestroys.Remove(d); ScheduleDestroy(d.obj, 0); }
            CallAll("LateUpdate");
            ResumeCoroutines("end");
            foreach (var o in pendingDestroys.ToArray()) DestroyNow(o);
            pendingDestroys.Clear();
            if (pendingScene >= 0) UnityEngine.SceneManagement.SceneManager.LoadNow();
        }

        /// <summary>Runs frames of 1/60 s for the given seconds of unscaled time.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += 1f / 60f) RunFrame();
        }

        /// <summary>Unloads everything, kept objects too, and resets time: a fresh start for the next run or test.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); running.Clear(); delayedDestroys.Clear(); pendingDestroys.Clear();
            exceptions.Clear();
            pendingScene = -1; quitRequested = false;
            Time.timeScale = 1; Time.scaledTime = Time.fixedT = Time.unscaledT = Time.unscaledDt = 0; Time.frameCount = 0;
            UnityEngine.SceneManagement.SceneManager.active = default;
        }

        internal static void UnloadScene()
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && !go.isAsset && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
        }
    }

    // Fills serialized fields the way the engine's serializer does, and copies them for Instantiate.
    internal static class SerializedFields
    {
        static bool IsSerialized(FieldInfo f) => !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) yield return f;
        }

        static bool IsOwnSerializable(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract
            && !t.IsPrimitive && !t.IsEnum && t.Namespace?.StartsWith("System") != true && t.GetConstructor(Type.EmptyTypes) != null;

        // serialized strings, lists, arrays, events and serializable classes start non-null
        internal static void InitFields(object target, int depth = 0)
        {
            if (depth > 6) return;
            foreach (var f in Fields(target.GetType()))
            {
                if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                Type t = f.FieldType;
                object v = null;
                if (t == typeof(string)) v = "";
                else if (t.IsArray && t.GetArrayRank() == 1) v = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
                else if (t.IsClass && IsOwnSerializable(t)) { v = Activator.CreateInstance(t); if (!(v is UnityEventBase)) InitFields(v, depth + 1); }
                if (v != null) f.SetValue(target, v);
            }
        }

        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map, 0));
        }

        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || depth > 8) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            Type t = v.GetType();
            // A delegate field is shared with the clone here. Unity does not serialize delegates,
            // so its clone keeps whatever the field initializer set.
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate) return v;
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (v is IList list && t.IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var x in list) n.Add(Copy(x, map, depth + 1));
                return n;
            }
            // Dictionaries are copied entry by entry here. Unity's serializer skips them, so in
            // Unity a clone gets the dictionary its field initializer makes, or null.
            if (v is IDictionary dict && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var n = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) n[Copy(e.Key, map, depth + 1)] = Copy(e.Value, map, depth + 1);
                return n;
            }
            if (v is UnityEventBase ev) return ev.CloneFor(map);
            if (t.IsValueType || IsOwnSerializable(t))
            {
                object n = t.IsValueType ? v : Activator.CreateInstance(t);
                // Every instance field is copied here, including private and [NonSerialized] ones,
                // and any struct qualifies. Unity copies only the serialized fields of a nested
                // [Serializable] class or struct.
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsStatic) f.SetValue(n, Copy(f.GetValue(v), map, depth + 1));
                return n;
            }
            // Any other reference type is shared with the clone here. Unity does not serialize
            // such a field, so its clone gets the value from its field initializer.
            return v;
        }

        internal static Object CopyPlain(Object original)
        {
            var n = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, n, new Dictionary<object, object>());
            n.name = original.name + "(Clone)";
            return n;
        }
    }
}
