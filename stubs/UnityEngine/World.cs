// Stand-in for the Unity engine's runtime: the scene's objects, message order, Instantiate/Destroy and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        internal enum Phase { Fixed, Update, EndOfFrame }

        internal sealed class Invocation
        {
            internal readonly MonoBehaviour owner;
            internal readonly string method;
            internal float due;
            internal readonly float rate;
            internal Invocation(MonoBehaviour owner, string method, float time, float rate)
            {
                this.owner = owner; this.method = method; due = Time.time + time; this.rate = rate;
            }
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, Type, int), MethodInfo> methods = new Dictionary<(Type, string, Type, int), MethodInfo>();
        static float fixedAccumulator;

        internal static void Register(GameObject g) => objects.Add(g);
        internal static IEnumerable<GameObject> GameObjects() => objects.Where(g => !g.destroyed).ToList();
        static List<Component> Components() => objects.Where(g => !g.destroyed).SelectMany(g => g.components).Where(c => !c.destroyed).ToList();

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            if (type == typeof(GameObject)) return GameObjects().Where(g => g.activeInHierarchy);
            return Components().Where(c => type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy);
        }

        // ---- life cycle ----
        internal static void Reconcile(GameObject g)
        {
            foreach (var go in g.SelfAndDescendants(true).ToList())
                foreach (var c in go.components.ToList()) Reconcile(c);
        }

        internal static void Reconcile(Component c)
        {
            if (c.destroyed || c.gameObject.destroyed) return;
            if (c.gameObject.activeInHierarchy && !c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            if (c.destroyed) return;
            bool shouldLive = c.ShouldLive;
            if (shouldLive && !c.live)
            {
                c.live = true;
                Call(c, "OnEnable");
            }
            else if (!shouldLive && c.live)
            {
                c.live = false;
                if (c is MonoBehaviour mb && !c.gameObject.activeInHierarchy) foreach (var co in mb.coroutines.ToList()) co.Stop();
                Call(c, "OnDisable");
            }
        }

        internal static void ScheduleDestroy(Object obj, float t) => pendingDestroy.Add((obj, Time.time + t));

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                var all = g.SelfAndDescendants(true).ToList();
                var comps = all.SelectMany(x => x.components).Where(c => !c.destroyed).ToList();
                foreach (var c in comps) if (c.live) { c.live = false; Call(c, "OnDisable"); }
                foreach (var c in comps) if (c.awoken && !c.destroyed) Call(c, "OnDestroy");
                foreach (var c in comps) Kill(c);
                foreach (var x in all) x.destroyed = true;
                g.transform.parent?.children.Remove(g.transform);
                objects.RemoveAll(x => x.destroyed);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform here destroys its whole GameObject, whereas Unity refuses
                // to destroy a Transform component and logs an error.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c.live) { c.live = false; Call(c, "OnDisable"); }
                if (c.awoken) Call(c, "OnDestroy");
                Kill(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Kill(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb) { foreach (var co in mb.coroutines.ToList()) co.Stop(); mb.invokes.Clear(); }
        }

        // ---- serialized fields ----
        static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializableType(f.FieldType);

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // An array or List whose elements are themselves arrays or Lists passes here, whereas
            // Unity's serializer skips such nested containers.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            return IsSerializableClass(t) || (t.IsValueType && t.IsDefined(typeof(SerializableAttribute), false));
        }

        static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition && t.IsDefined(typeof(SerializableAttribute), false) &&
            !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t) &&
            !(t.Namespace ?? "").StartsWith("System") && (!t.IsGenericType || typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(t)) &&
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;

        static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) yield return f;
        }

        /// Unity's serializer never leaves a serialized field null: fill strings, collections and serializable classes.
        internal static void FillSerializedFields(object o, int depth = 0)
        {
            // Stops past depth 7, so eight nested levels are filled; Unity's serializer goes ten
            // levels deep.
            if (depth > 7) return;
            foreach (var f in SerializedFields(o.GetType()))
            {
                var t = f.FieldType;
                var v = f.GetValue(o);
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
                    else if (IsSerializableClass(t)) v = Activator.CreateInstance(t, true);
                    else continue;
                    f.SetValue(o, v);
                }
                if (IsSerializableClass(t)) FillSerializedFields(v, depth + 1);
            }
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent, bool worldPositionStays)
        {
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            var root = CopyHierarchy(src, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component sc) CopyFields(sc, pair.Value, map, 0);
            root.name = src.name + "(Clone)";
            var rt = root.transform;
            if (parent != null) { rt.SetParentQuietly(parent); }
            if (position.HasValue) { rt.position = position.Value; rt.rotation = rotation.Value; }
            else if (parent != null && worldPositionStays) { rt.position = src.transform.position; rt.rotation = src.transform.rotation; }
            Reconcile(root);
            return (Object)map[original];
        }

        static GameObject CopyHierarchy(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            g._activeSelf = src._activeSelf;
            map[src] = g;
            var st = src.transform;
            if (st.GetType() != typeof(Transform))
            {
                var nt = (Transform)Activator.CreateInstance(st.GetType(), true);
                nt.gameObject = g;
                g.components[0] = nt;
            }
            var t = g.transform;
            map[st] = t;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            foreach (var c in src.components.Skip(1).Where(c => !c.destroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = g;
                if (c is Behaviour b) ((Behaviour)copy).SetEnabledQuietly(b.enabled);
                g.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in st.children.Where(x => !x.gameObject.destroyed))
                CopyHierarchy(child.gameObject, map).transform.SetParentQuietly(t);
            return g;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (var f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
            // Engine components keep their settings too (a collider's isTrigger and size, a body's isKinematic).
            if (src is Component && !(src is MonoBehaviour))
                for (var t = src.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                        if (p.PropertyType.IsValueType && p.SetMethod != null && p.SetMethod.IsPublic && t.GetField($"<{p.Name}>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic) != null)
                            p.SetValue(dst, p.GetValue(src));
        }

        static object CopyValue(object v, Type t, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var n) ? n : o;
            if (v is string || t.IsValueType) return v;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), a.GetType().GetElementType(), map, depth), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                var et = v.GetType().GetGenericArguments()[0];
                foreach (var e in list) copy.Add(CopyValue(e, et, map, depth));
                return copy;
            }
            if (depth > 7 || !IsSerializableClass(v.GetType())) return v;
            var c = Activator.CreateInstance(v.GetType(), true);
            CopyFields(v, c, map, depth + 1);
            return c;
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name, object arg, int argCount = -1)
        {
            var key = (type, name, arg?.GetType(), argCount);
            if (methods.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
            {
                var candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && !x.IsGenericMethodDefinition).ToList();
                var one = candidates.FirstOrDefault(x => x.GetParameters().Length == 1 && (arg == null ? !x.GetParameters()[0].ParameterType.IsValueType : x.GetParameters()[0].ParameterType.IsInstanceOfType(arg)));
                var zero = candidates.FirstOrDefault(x => x.GetParameters().Length == 0);
                m = argCount == 0 ? zero : arg != null ? one ?? zero : zero ?? one;
            }
            return methods[key] = m;
        }

        /// Calls a message with no argument, as Unity does, whatever its visibility; exceptions are logged.
        internal static bool Call(object target, string name) => Invoke(target, FindMethod(target.GetType(), name, null, 0));

        static bool Invoke(object target, MethodInfo m, params object[] args)
        {
            if (m == null) return false;
            try
            {
                var r = m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
                // Only Start is run as a coroutine when it returns an IEnumerator; any other
                // message's enumerator is dropped, whereas Unity also runs collision and trigger
                // messages written as coroutines.
                if (r is IEnumerator e && target is MonoBehaviour mb && m.Name == "Start") mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { UnityHost.Report(ex.InnerException); }
            return true;
        }

        internal static void SendMessage(GameObject[] targets, string name, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var g in targets.Where(g => g.activeInHierarchy))
                foreach (var c in g.components.OfType<MonoBehaviour>().Where(c => !c.destroyed).ToList())
                    received |= Invoke(c, FindMethod(c.GetType(), name, value), value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static void Deliver(Collider to, string message, object arg)
        {
            if (!to || !to.gameObject.activeInHierarchy) return;
            var targets = new List<GameObject> { to.gameObject };
            var rb = to.attachedRigidbody;
            if (rb && rb.gameObject != to.gameObject) targets.Add(rb.gameObject);
            foreach (var g in targets)
                foreach (var c in g.components.OfType<MonoBehaviour>().Where(c => c.live).ToList())
                    Invoke(c, FindMethod(c.GetType(), message, arg), arg);
        }

        // ---- frame loop ----
        internal static void Step(float dt)
        {
            Time.BeginFrame(dt);
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.BeginFixed();
                StartPass();
                foreach (var c in Components()) if (c.live) { Call(c, "FixedUpdate"); c.FixedStep(Time.fixedDeltaTime); }
                Coroutines(Phase.Fixed);
                Time.EndFixed();
            }
            StartPass();
            foreach (var c in Components()) if (c.live && c.started) Call(c, "Update");
            Invokes();
            Coroutines(Phase.Update);
            foreach (var c in Components()) if (c.live && c.started) Call(c, "LateUpdate");
            Coroutines(Phase.EndOfFrame);
            foreach (var d in pendingDestroy.Where(d => d.time <= Time.time).ToList())
            {
                pendingDestroy.Remove(d);
                if (d.obj) DestroyNow(d.obj);
            }
            Input.EndFrame();
        }

        static void StartPass()
        {
            foreach (var c in Components())
                if (c.live && !c.started) { c.started = true; Call(c, "Start"); }
        }

        static void Invokes()
        {
            foreach (var mb in Components().OfType<MonoBehaviour>())
                foreach (var i in mb.invokes.ToList())
                {
                    if (mb.destroyed || Time.time < i.due) continue;
                    if (i.rate > 0f) i.due += i.rate; else mb.invokes.Remove(i);
                    Invoke(mb, FindMethod(mb.GetType(), i.method, null, 0));
                }
        }

        static void Coroutines(Phase phase)
        {
            foreach (var mb in Components().OfType<MonoBehaviour>())
                foreach (var co in mb.coroutines.ToList())
                    if (!co.done && !mb.destroyed && mb.gameObject.activeInHierarchy && co.Ready(phase))
                    {
                        try { co.Advance(); }
                        catch (Exception ex) { co.Stop(); UnityHost.Report(ex); }
                    }
        }

        internal static void Reset()
        {
            foreach (var g in objects.Where(g => !g.destroyed && g.transform.parent == null).ToList())
                if (!g.destroyed) DestroyNow(g);
            objects.Clear();
            pendingDestroy.Clear();
            fixedAccumulator = 0f;
        }

        internal static void Quit()
        {
            foreach (var c in Components()) if (c.live) Call(c, "OnApplicationQuit");
        }
    }

    /// <summary>
    /// The host's side of the engine stand-in (not Unity's API): steps frames, delivers contacts and resets the world.
    /// Tests and the example host use it; project code never does.
    /// </summary>
    public static class UnityHost
    {
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// Runs one frame of the given length in seconds.
        public static void Step(float deltaTime = 1f / 60f) => World.Step(deltaTime);

        /// Runs frames of the given length until the given span of game-loop time has passed.
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            for (float t = 0f; t < seconds - 1e-6f; t += deltaTime) World.Step(deltaTime);
        }

        /// Delivers a contact between two colliders to both sides, as OnTrigger* when either is a trigger, else OnCollision*.
        public static void Contact(Collider a, Collider b, string phase = "Enter")
        {
            // There is no Rigidbody check, so any two colliders get the messages, whereas Unity
            // sends trigger and collision events only when a Rigidbody is involved.
            if (a.isTrigger || b.isTrigger)
            {
                World.Deliver(a, "OnTrigger" + phase, b);
                World.Deliver(b, "OnTrigger" + phase, a);
            }
            else
            {
                World.Deliver(a, "OnCollision" + phase, new Collision(b, a));
                World.Deliver(b, "OnCollision" + phase, new Collision(a, b));
            }
        }

        /// Holds a key, button ("Fire1") or mouse button ("Mouse0") down from the next frame; it is "down" in that frame only.
        public static void Press(string key) => Input.Press(key);
        public static void Release(string key) => Input.Release(key);
        public static void SetAxis(string axis, float value) => Input.axes[axis] = value;

        /// Clicks the active object of that name as a pointer would (its IPointerClickHandlers); false if there is none.
        public static bool Click(string name)
        {
            var target = World.GameObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name && g.GetComponent<UnityEngine.EventSystems.IPointerClickHandler>() != null);
            if (target == null) return false;
            foreach (var h in target.GetComponents<UnityEngine.EventSystems.IPointerClickHandler>()) h.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
            return true;
        }

        public static bool QuitRequested => Application.quitRequested;

        /// Destroys every object, clears time, input, in-memory PlayerPrefs and logged exceptions.
        public static void Reset()
        {
            World.Reset();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.DeleteAll();
            Application.quitRequested = false;
            Application.platform = RuntimePlatform.LinuxPlayer;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Exceptions.Clear();
        }

        internal static void Report(Exception ex)
        {
            Exceptions.Add(ex);
            Debug.LogException(ex);
        }
    }
}
