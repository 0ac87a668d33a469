// Stand-in for Unity (not the engine): the host side that scripts don't see. A test or the example
// builds a scene's objects, wires their fields, drives input and runs frames through this class.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(Object target, float time)> destroyQueue = new List<(Object, float)>();
        internal static bool inFrame;
        internal static double clock;
        internal static string pendingScene;
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<Collider2D> hovered = new HashSet<Collider2D>();

        /// <summary>What the scripts threw; the engine logs these and goes on.</summary>
        public static List<Exception> errors = new List<Exception>();
        /// <summary>Scene names by build index.</summary>
        public static List<string> buildScenes = new List<string>();
        /// <summary>Called with the name of each scene loaded, once the old scene's objects are gone.</summary>
        public static Action<string> sceneLoaded;
        public static int frameCount;

        /// <summary>Clears every object, coroutine, input and clock between runs.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects) MarkDestroyed(go);
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            contacts.Clear();
            hovered.Clear();
            errors.Clear();
            buildScenes.Clear();
            sceneLoaded = null;
            pendingScene = null;
            frameCount = 0;
            clock = 0;
            Time.timeScale = 1;
            Input.held.Clear();
            Input.down.Clear();
            Input.up.Clear();
            Input.mousePosition = Vector3.zero;
            // A fixed seed makes each run draw the same numbers. Unity differs: it seeds its
            // generator differently each time the player starts.
            Random.generator = new System.Random(1);
            SetScene("");
        }

        /// <summary>Names the scene being built, as if it had just been loaded.</summary>
        public static void SetScene(string name) => SceneManager.active = new Scene { name = name, buildIndex = buildScenes.IndexOf(name) };

        /// <summary>The live objects of that name, as the editor's hierarchy lists them.</summary>
        public static List<GameObject> FindAll(string name) => objects.Where(o => o.name == name).ToList();

        /// <summary>Takes an object out of the scene: it stays a template for Instantiate, as a prefab does.</summary>
        public static GameObject Prefab(GameObject go)
        {
            foreach (GameObject o in Subtree(go)) objects.Remove(o);
            return go;
        }

        public static void Press(KeyCode key) { Input.held.Add(key); Input.down.Add(key); }
        public static void Release(KeyCode key) { Input.held.Remove(key); Input.up.Add(key); }

        /// <summary>Puts the mouse over a world point, as seen by the main camera.</summary>
        public static void MouseTo(Vector2 world)
        {
            Vector3 cam = Camera.main.transform.position;
            Input.mousePosition = new Vector3(world.x - cam.x, world.y - cam.y, 0);
        }

        /// <summary>A left click: pressed for one frame, released on the next.</summary>
        public static void Click()
        {
            Press(KeyCode.Mouse0);
            Frame();
            Release(KeyCode.Mouse0);
            Frame();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Time.fixedDeltaTime); i++) Frame();
        }

        /// <summary>One frame: start, fixed step with triggers, mouse, Update, coroutines, end of frame, destroys, loads.</summary>
        public static void Frame()
        {
            inFrame = true;
            frameCount++;
            // Every frame lasts exactly one fixed step and calls FixedUpdate once. Unity differs:
            // its frame time varies, and it runs FixedUpdate zero or more times per frame to keep
            // up with the clock.
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            clock += Time.deltaTime;

            foreach (Behaviour b in Live<Behaviour>().Where(b => !b.awoken)) Awaken(b);
            foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => b.enabled && !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }

            if (Time.timeScale > 0)
            {
                foreach (MonoBehaviour b in Running()) Send(b, "FixedUpdate");
                foreach (Rigidbody2D body in Live<Rigidbody2D>())
                {
                    // Bodies move only by their velocity, with no gravity, drag or collision
                    // response. A dynamic Rigidbody2D in Unity gets all three.
                    body.transform.position += (Vector3)(body.velocity * Time.fixedDeltaTime);
                }
                Triggers();
                Resume(c => c.wait is WaitForFixedUpdate);
            }

            Mouse();
            foreach (MonoBehaviour b in Running()) Send(b, "Update");
            Resume(c => c.frame < frameCount && (c.wait is WaitForSeconds ? clock >= c.resumeTime - 1e-6 : !(c.wait is WaitForEndOfFrame || c.wait is WaitForFixedUpdate)));
            Resume(c => c.wait is WaitForEndOfFrame);

            foreach (var entry in destroyQueue.Where(d => d.time <= clock + 1e-6).ToList())
            {
                destroyQueue.Remove(entry);
                DestroyNow(entry.target);
            }
            if (pendingScene != null) LoadPending();
            coroutines.RemoveAll(c => c.done);
            Input.down.Clear();
            Input.up.Clear();
            inFrame = false;
        }

        static List<T> Live<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();
        static IEnumerable<MonoBehaviour> Running() => Live<MonoBehaviour>().Where(b => b.enabled && b.started);

        static void Send(MonoBehaviour b, string message, object value = null)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            Call(b, message, value);
        }

        // Without the active check: OnDisable and OnDestroy reach an object that has just gone inactive.
        static void Call(MonoBehaviour b, string message, object value = null)
        {
            try
            {
                b.Receive(message, value);
            }
            catch (Exception e)
            {
                Error(e);
            }
        }

        static void SendAll(GameObject go, string message, object value = null)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) Send(b, message, value);
        }

        internal static void Error(Exception e)
        {
            errors.Add(e);
            Console.Error.WriteLine(e);
        }

        internal static void Awaken(Behaviour b)
        {
            b.awoken = true;
            if (b is MonoBehaviour m)
            {
                Send(m, "Awake");
                if (m.enabled) Send(m, "OnEnable");
            }
        }

        static IEnumerable<GameObject> Subtree(GameObject go) => new[] { go }.Concat(go.transform.children.SelectMany(c => Subtree(c.gameObject)));
        static IEnumerable<GameObject> ActiveSubtree(GameObject go) => new[] { go }.Concat(go.transform.children.Where(c => c.gameObject.activeSelf).SelectMany(c => ActiveSubtree(c.gameObject)));

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            foreach (GameObject o in ActiveSubtree(go).ToList())
            {
                foreach (Behaviour b in o.components.OfType<Behaviour>().ToList())
                {
                    if (nowActive && !b.awoken && inFrame) Awaken(b);
                    else if (b.awoken && b.enabled && b is MonoBehaviour m)
                    {
                        if (!nowActive) Stop(c => c.owner == m);
                        Call(m, nowActive ? "OnEnable" : "OnDisable");
                    }
                }
            }
        }

        internal static void Step(Coroutine co)
        {
            co.frame = frameCount;
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
                co.wait = co.routine.Current;
                if (co.wait is WaitForSeconds w) co.resumeTime = clock + w.seconds;
            }
            catch (Exception e)
            {
                co.done = true;
                Error(e);
            }
        }

        static void Resume(Func<Coroutine, bool> due)
        {
            foreach (Coroutine co in coroutines.Where(c => !c.done && due(c)).ToList())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
                else Step(co);
            }
        }

        internal static void Stop(Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines.Where(which)) co.done = true;
        }

        static Bounds Box(Collider2D c)
        {
            Vector3 p = c.transform.position;
            // Every collider is treated as an axis-aligned box of its size around its offset,
            // ignoring the transform's rotation and scale. Unity applies both to a BoxCollider2D.
            return new Bounds(p.x + c.offset.x, p.y + c.offset.y, c.size.x / 2, c.size.y / 2);
        }

        internal struct Bounds
        {
            public float x, y, hx, hy;
            public Bounds(float x, float y, float hx, float hy) { this.x = x; this.y = y; this.hx = hx; this.hy = hy; }
            public bool Overlaps(Bounds o) => Math.Abs(x - o.x) < hx + o.hx && Math.Abs(y - o.y) < hy + o.hy;
            public bool Contains(Vector2 p) => Math.Abs(p.x - x) <= hx && Math.Abs(p.y - y) <= hy;
            public float Distance(Vector2 p)
            {
                float dx = Math.Max(Math.Abs(p.x - x) - hx, 0), dy = Math.Max(Math.Abs(p.y - y) - hy, 0);
                return (float)Math.Sqrt(dx * dx + dy * dy);
            }
        }

        static List<Collider2D> Colliders() => Live<Collider2D>().Where(c => c.enabled).ToList();

        internal static Collider2D Overlap(Vector2 point, float radius, int mask) =>
            Colliders().FirstOrDefault(c => (mask & (1 << c.gameObject.layer)) != 0 && Box(c).Distance(point) <= radius);

        static bool Related(GameObject a, GameObject b) => a.transform.root == b.transform.root && (Subtree(a).Contains(b) || Subtree(b).Contains(a));

        static void Triggers()
        {
            List<Collider2D> all = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    // Any two overlapping enabled colliders get trigger messages, with no check
                    // that either is a trigger and no Rigidbody2D needed. In Unity a trigger needs
                    // a trigger collider and a rigidbody on at least one side.
                    if (!Related(all[i].gameObject, all[j].gameObject) && Box(all[i]).Overlaps(Box(all[j]))) now.Add((all[i], all[j]));
                }
            }
            foreach (var (a, b) in now)
            {
                string message = contacts.Contains((a, b)) || contacts.Contains((b, a)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                SendAll(a.gameObject, message, b);
                SendAll(b.gameObject, message, a);
            }
            foreach (var (a, b) in contacts.Where(p => !now.Contains(p) && !now.Contains((p.Item2, p.Item1))).ToList())
            {
                if (a.destroyed || b.destroyed) continue;
                SendAll(a.gameObject, "OnTriggerExit2D", b);
                SendAll(b.gameObject, "OnTriggerExit2D", a);
            }
            contacts = now;
        }

        static void Mouse()
        {
            Camera cam = Camera.main;
            if (cam == null) return;
            Vector2 point = cam.ScreenToWorldPoint(Input.mousePosition);
            var hits = new HashSet<Collider2D>(Colliders().Where(c => Box(c).Contains(point)));
            foreach (Collider2D c in hits.Where(c => !hovered.Contains(c)).ToList()) SendAll(c.gameObject, "OnMouseEnter");
            foreach (Collider2D c in hovered.Where(c => !hits.Contains(c) && !c.destroyed).ToList()) SendAll(c.gameObject, "OnMouseExit");
            if (Input.GetMouseButtonDown(0))
            {
                // Every collider under the mouse gets OnMouseDown. Unity sends it only to the
                // collider that its ray from the camera hits first.
                foreach (Collider2D c in hits.ToList()) SendAll(c.gameObject, "OnMouseDown");
            }
            hovered = hits;
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (GameObject o in Subtree(go).ToList())
            {
                o.destroyed = true;
                foreach (Component c in o.components) c.destroyed = true;
            }
        }

        static void DestroyNow(Object target)
        {
            if (target.destroyed) return;
            if (target is GameObject go)
            {
                if (go.activeInHierarchy) ActivationChanged(go, false);
                foreach (GameObject o in Subtree(go).ToList())
                {
                    foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().Where(b => b.awoken)) Call(b, "OnDestroy");
                    objects.Remove(o);
                }
                go.transform.SetParent(null, false);
                MarkDestroyed(go);
                Stop(c => c.owner.destroyed);
            }
            else if (target is Component c)
            {
                if (c is MonoBehaviour m && m.awoken && m.isActiveAndEnabled) Call(m, "OnDisable");
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                Stop(co => co.owner == c);
            }
        }

        static void LoadPending()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keptOnLoad).ToList()) DestroyNow(go);
            SetScene(name);
            sceneLoaded?.Invoke(name);
        }

        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, map, source.name + "(Clone)");
            if (parent != null) copy.transform.SetParent(parent, false);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (Component c in map.Values.OfType<Component>()) Remap(c, map);
            if (inFrame && copy.activeInHierarchy) ActivationChanged(copy, true);
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map, string name)
        {
            GameObject go = new GameObject(name) { tag = source.tag, layer = source.layer };
            go.SetActive(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component k = (Component)c.Copy();
                k.gameObject = go;
                if (k is Behaviour b) b.awoken = b.started = false;
                k.OnClone();
                go.components.Add(k);
                map[c] = k;
            }
            foreach (Transform child in source.transform.children.ToList())
            {
                Copy(child.gameObject, map, child.name).transform.SetParent(go.transform, false);
            }
            return go;
        }

        /// <summary>References inside the copied object point at the copy; lists are the copy's own.</summary>
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
                    else if (value is System.Collections.IList list && !(value is Array) && value.GetType().IsGenericType)
                    {
                        var own = (System.Collections.IList)Activator.CreateInstance(value.GetType());
                        foreach (object item in list) own.Add(item is Object io && map.TryGetValue(io, out Object m) ? m : item);
                        f.SetValue(c, own);
                    }
                }
            }
        }
    }
}
