// Unity stand-in: what the Unity player does between the scripts. It keeps the scene, calls the
// message methods by name (Awake, OnEnable, Start, Update, FixedUpdate, OnDisable, OnDestroy, the
// trigger and collision messages), runs coroutines, loads scenes through registered builders, and
// moves time in fixed frames (60 a second) and fixed steps (0.02 s). The player and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static readonly Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();
        public static string LoadedLevel = "";
        public static bool QuitRequested;
        public static int frameCount;

        static readonly Dictionary<string, GameObject> prefabCache = new Dictionary<string, GameObject>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Action> later = new List<Action>();
        static readonly List<GameObject[]> contacts = new List<GameObject[]>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static string pendingLevel;
        static int building;
        static bool prefabMode;
        static double now, fixedAccum;
        static int fixedSteps;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public double resumeAt;
            public int frame, step;
        }

        // ---- Driving -------------------------------------------------------------------------

        public static void Reset()
        {
            foreach (var go in objects) go.destroyed = true;
            objects.Clear(); kept.Clear(); destroyQueue.Clear(); routines.Clear(); later.Clear();
            contacts.Clear(); touching.Clear(); prefabCache.Clear();
            Input.held.Clear(); Input.down.Clear(); Input.up.Clear();
            pendingLevel = null; LoadedLevel = ""; QuitRequested = false;
            frameCount = 0; fixedSteps = 0; now = 0; fixedAccum = 0; building = 0; prefabMode = false;
            Time.scale = 1;
            // A fixed seed makes runs repeat, while Unity seeds UnityEngine.Random differently on
            // each run.
            Random.source = new System.Random(1);
        }

        // Loads a scene now: the scene's objects go, except DontDestroyOnLoad ones.
        public static void LoadScene(string name)
        {
            if (!Scenes.TryGetValue(name, out Action builder)) { Debug.Log("Scene '" + name + "' is not in the build"); return; }
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null && !kept.Contains(go)) DestroyNow(go);
            pendingLevel = null;
            LoadedLevel = name;
            int first = objects.Count;
            building++;
            builder();
            building--;
            foreach (var go in objects.Skip(first).ToArray()) if (!go.destroyed) Awaken(go, false);
        }

        public static void Step()
        {
            frameCount++;
            double dt = Time.frameTime * Time.scale;
            now += dt;
            foreach (var action in later.ToArray()) { later.Remove(action); action(); }
            RunStarts();
            fixedAccum += dt;
            // Nothing caps how many fixed steps one frame can run here, while Unity limits the
            // catch-up by its Maximum Allowed Timestep setting.
            while (fixedAccum >= 0.02 - 1e-9)
            {
                fixedAccum -= 0.02;
                FixedStep();
            }
            RunStarts();
            // LateUpdate never follows here, while Unity calls it on every enabled behaviour after
            // Update and the coroutines.
            Broadcast("Update");
            ResumeRoutines(false);
            foreach (var anim in Live<Animation>()) if (anim.enabledFlag) anim.Advance((float)dt);
            Input.down.Clear();
            Input.up.Clear();
            foreach (var o in destroyQueue.ToArray()) DestroyNow(o);
            destroyQueue.Clear();
            if (pendingLevel != null) LoadScene(pendingLevel);
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60);
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        public static void Press(KeyCode key) { Input.held.Add(key); Input.down.Add(key); }

        public static void Release(KeyCode key) { Input.held.Remove(key); Input.up.Add(key); }

        // A contact between two bodies, reported at the next fixed step (enter) and ended at the one after (exit).
        public static void Collide(GameObject a, GameObject b) { contacts.Add(new[] { a, b }); }

        internal static void Later(Action action) { later.Add(action); }

        // Application.LoadLevel: the scene changes at the end of the frame.
        internal static void RequestLevel(string name) { pendingLevel = name; }

        public static IEnumerable<GameObject> SceneObjects() { return objects.Where(o => !o.destroyed); }

        // ---- Objects -------------------------------------------------------------------------

        internal static void Register(GameObject go)
        {
            if (prefabMode) return;
            go.inScene = true;
            objects.Add(go);
        }

        internal static GameObject Prefab(string path)
        {
            if (prefabCache.TryGetValue(path, out GameObject cached)) return cached;
            if (!Prefabs.TryGetValue(path, out Func<GameObject> builder)) return null;
            bool was = prefabMode;
            prefabMode = true;
            try { cached = builder(); }
            finally { prefabMode = was; }
            prefabCache[path] = cached;
            return cached;
        }

        internal static void Added(Component c)
        {
            if (c.owner.inScene && building == 0 && c.owner.activeInHierarchy) Awaken(c);
        }

        static void Awaken(Component c)
        {
            if (c.awoken || c.IsDead) return;
            c.awoken = true;
            Call(c, "Awake");
            if (c is Behaviour b && b.enabledFlag && !c.IsDead && c.owner.activeInHierarchy) Call(c, "OnEnable");
        }

        static void Awaken(GameObject go, bool enableAwoken)
        {
            if (!go.activeInHierarchy || go.destroyed) return;
            foreach (var c in go.components.ToArray())
            {
                if (!c.awoken) Awaken(c);
                else if (enableAwoken && c is Behaviour b && b.enabledFlag) Call(c, "OnEnable");
            }
            foreach (var child in go.transform.children.ToArray()) Awaken(child.gameObject, enableAwoken);
        }

        static void Disable(GameObject go, bool chainActive)
        {
            if (!chainActive) return;
            foreach (var c in go.components.ToArray())
            {
                if (c is Behaviour b && b.enabledFlag && c.awoken) Call(c, "OnDisable");
                StopRoutines(c);
            }
            foreach (var child in go.transform.children.ToArray()) Disable(child.gameObject, child.gameObject.activeFlag);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeFlag == value) return;
            bool was = go.activeInHierarchy;
            go.activeFlag = value;
            HierarchyChanged(go, was);
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            if (!go.inScene || building > 0 || go.destroyed) return;
            bool active = go.activeInHierarchy;
            if (active == wasActive) return;
            if (active) Awaken(go, true);
            else Disable(go, true);
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.enabledFlag == value) return;
            b.enabledFlag = value;
            if (b.owner == null || !b.owner.inScene || building > 0 || !b.awoken || !b.owner.activeInHierarchy) return;
            Call(b, value ? "OnEnable" : "OnDisable");
        }

        internal static void Destroy(Object obj)
        {
            if (obj == null || destroyQueue.Contains(obj)) return;
            destroyQueue.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (var c in go.components.ToArray()) DestroyComponent(c, active);
                go.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                objects.Remove(go);
                kept.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                // A Transform never reaches this branch, so destroying one is silently ignored
                // here, while Unity refuses it with an error message.
                DestroyComponent(c, c.owner.activeInHierarchy);
                c.owner.components.Remove(c);
            }
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is Behaviour b && b.enabledFlag && c.awoken && active) Call(c, "OnDisable");
            if (c.awoken) Call(c, "OnDestroy");
            c.destroyed = true;
            StopRoutines(c);
        }

        internal static void KeepOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go == null) return;
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            // A child object keeps its whole root hierarchy here, while Unity's DontDestroyOnLoad
            // works only on root GameObjects and logs a warning for a child.
            kept.Add(go);
        }

        // Copies a hierarchy with its components; references inside the copy point at the copy.
        internal static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            building++;
            GameObject copy;
            try
            {
                copy = CloneTree(source, null, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            }
            finally { building--; }
            copy.name = source.name + "(Clone)";
            if (copy.inScene) Awaken(copy, false);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag };
            go.activeFlag = source.activeFlag;
            Transform st = source.transform, t = go.transform;
            t.SetParent(parent, false);
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            map[source] = go;
            map[st] = t;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType());
                cc.owner = go;
                if (c is Behaviour b) ((Behaviour)cc).enabledFlag = b.enabledFlag;
                go.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in st.children) if (!child.IsDead) CloneTree(child.gameObject, t, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            // Every instance field is copied here, private and non-serialized ones too, and plain
            // class instances such as dictionaries end up shared by original and copy; Unity's
            // Instantiate copies only serialized fields and gives the copy its own copies of
            // [Serializable] class values.
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Remap(f.GetValue(from), map));
            if (to is Animation anim) anim.CloneStates();
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object c) ? c : o;
            if (value is Delegate) return null;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        // ---- Messages ------------------------------------------------------------------------

        static MethodInfo Method(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            methods[(type, name, args)] = m;
            return m;
        }

        static bool Call(Component c, string name, params object[] args)
        {
            if (!(c is MonoBehaviour)) return false;
            MethodInfo m = Method(c.GetType(), name, args.Length);
            if (m == null) return false;
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.Log("Exception in " + c.GetType().Name + "." + name + ": " + e.InnerException); }
            return true;
        }

        internal static void SendMessage(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (var c in go.components.ToArray())
                if (!c.IsDead) received |= value == null ? Call(c, name) : Call(c, name, value);
            if (!received) Debug.Log("SendMessage " + name + " has no receiver!");
        }

        static List<T> Live<T>() where T : Component
        {
            var list = new List<T>();
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components) if (c is T t && !c.destroyed) list.Add(t);
            return list;
        }

        static void Broadcast(string name)
        {
            foreach (var b in Live<MonoBehaviour>())
                if (b.started && b.enabledFlag && !b.IsDead && b.owner.activeInHierarchy) Call(b, name);
        }

        static void RunStarts()
        {
            while (true)
            {
                var pending = Live<MonoBehaviour>().Where(b => b.awoken && !b.started && b.enabledFlag).ToList();
                if (pending.Count == 0) return;
                foreach (var b in pending)
                {
                    if (b.started || b.IsDead || !b.owner.activeInHierarchy) continue;
                    b.started = true;
                    Call(b, "Start");
                }
            }
        }

        // ---- Coroutines ----------------------------------------------------------------------

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            if (owner.IsDead || !owner.owner.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return;
            }
            var r = new Routine { owner = owner, body = body };
            if (Advance(r)) routines.Add(r);
        }

        static bool Advance(Routine r)
        {
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { Debug.Log("Exception in coroutine of " + r.owner.GetType().Name + ": " + e); return false; }
            if (!more) return false;
            r.wait = r.body.Current;
            r.frame = frameCount;
            r.step = fixedSteps;
            if (r.wait is WaitForSeconds w) r.resumeAt = now + w.seconds - 1e-6;
            return true;
        }

        static void ResumeRoutines(bool fixedStep)
        {
            foreach (var r in routines.ToArray())
            {
                if (!routines.Contains(r)) continue;
                if (r.owner.IsDead || !r.owner.owner.activeInHierarchy) { routines.Remove(r); continue; }
                bool ready;
                if (r.wait is WaitForFixedUpdate) ready = fixedStep && fixedSteps > r.step;
                else if (fixedStep) ready = false;
                else if (r.wait is WaitForSeconds) ready = now >= r.resumeAt && frameCount > r.frame;
                else if (r.wait is WWW www) { www.Wait(); ready = true; }
                else ready = frameCount > r.frame;
                if (ready && !Advance(r)) routines.Remove(r);
            }
        }

        static void StopRoutines(Component c) { routines.RemoveAll(r => r.owner == c); }

        // ---- Physics -------------------------------------------------------------------------

        internal static IEnumerable<Collider> ActiveColliders()
        {
            return Live<Collider>().Where(c => c.enabled);
        }

        static void FixedStep()
        {
            Time.inFixedStep = true;
            Broadcast("FixedUpdate");
            Time.inFixedStep = false;
            fixedSteps++;
            foreach (var pair in contacts.ToArray())
            {
                contacts.Remove(pair);
                if (pair[0] == null || pair[1] == null) continue;
                bool ended = pair.Length > 2;
                string message = ended ? "OnCollisionExit" : "OnCollisionEnter";
                Notify(pair[0], message, new Collision(pair[1]));
                Notify(pair[1], message, new Collision(pair[0]));
                // A contact injected by Collide ends at the next fixed step, and no
                // OnCollisionStay is sent; Unity keeps a contact while the colliders touch and
                // sends OnCollisionStay meanwhile.
                if (!ended) Later(() => contacts.Add(new[] { pair[0], pair[1], null }));
            }
            var colliders = ActiveColliders().ToList();
            // Only a non-trigger collider with a Rigidbody or CharacterController can enter a
            // trigger here; Unity also reports trigger messages when only the trigger has the
            // Rigidbody, or between two triggers when one has a Rigidbody, and sends OnTriggerStay
            // each step, which never happens here.
            var bodies = colliders.Where(c => !c.isTrigger && (c is CharacterController || c.GetComponent<Rigidbody>() != null)).ToList();
            var current = new HashSet<(Collider, Collider)>();
            foreach (var trigger in colliders.Where(c => c.isTrigger))
                foreach (var body in bodies)
                    if (!trigger.transform.IsChildOf(body.transform) && body.Overlaps(trigger)) current.Add((body, trigger));
            foreach (var pair in current)
                if (!touching.Contains(pair)) Trigger(pair, "OnTriggerEnter");
            foreach (var pair in touching)
                if (!current.Contains(pair) && pair.Item1 != null && pair.Item2 != null && pair.Item1.enabled && pair.Item2.enabled
                    && pair.Item1.gameObject.activeInHierarchy && pair.Item2.gameObject.activeInHierarchy)
                    Trigger(pair, "OnTriggerExit");
            touching = current;
            ResumeRoutines(true);
        }

        static void Trigger((Collider body, Collider trigger) pair, string message)
        {
            Notify(pair.trigger.gameObject, message, pair.body);
            if (!pair.body.IsDead && !pair.trigger.IsDead) Notify(pair.body.gameObject, message, pair.trigger);
        }

        static void Notify(GameObject go, string message, object arg)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
                if (!c.IsDead) Call(c, message, arg);
        }
    }
}
