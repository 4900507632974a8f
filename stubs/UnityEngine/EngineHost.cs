// Stand-in for the Unity engine's player loop. The host program (example/, or a test) registers its
// scene list and the code that builds each scene, loads a scene, moves the pointer and runs frames;
// this class does what the engine does around the game's scripts: it wakes components, runs Start,
// Update and coroutines, sends mouse messages, destroys objects and loads levels.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        private static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<double, Object>> Doomed = new List<KeyValuePair<double, Object>>();
        private static readonly List<Component> Sleeping = new List<Component>();
        private static int _holdWake;
        private static bool _inFrame;
        private static string _pendingLevel;
        private static Collider _hovered, _pressed;

        /// <summary>The build order of scene names, as LoadLevel by index reads it.</summary>
        public static string[] Scenes = new string[0];

        /// <summary>Builds the named scene's objects; they wake once it returns, as a loaded scene does.</summary>
        public static Action<string> SceneBuilder = name => { };

        /// <summary>Every log line, as "LOG text" or "ERROR text".</summary>
        public static readonly List<string> Log = new List<string>();

        public static Action<string> LogWriter = Console.WriteLine;

        internal static void Write(string kind, object message)
        {
            string line = kind + " " + message;
            Log.Add(line);
            LogWriter(line);
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            return Objects.Where(g => !g.destroyed).ToList();
        }

        /// <summary>Scene objects, each parent before its children.</summary>
        internal static IEnumerable<GameObject> SceneObjects()
        {
            return Objects.Where(g => g.inScene && !g.destroyed && g.transform.parent == null).ToList()
                .SelectMany(g => g.transform.SelfAndDescendants()).Select(t => t.gameObject);
        }

        /// <summary>The host's lookup: the first scene object with this name, active or not.</summary>
        public static GameObject Find(string name)
        {
            return SceneObjects().FirstOrDefault(g => g.name == name);
        }

        internal static void Register(GameObject go)
        {
            Objects.Add(go);
        }

        internal static void Reparented(GameObject go)
        {
            bool inScene = go.transform.root.gameObject.inScene;
            foreach (Transform t in go.transform.SelfAndDescendants()) t.gameObject.inScene = inScene;
        }

        /// <summary>Drops every object, coroutine, log line and pointer state: a fresh engine.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Objects) go.destroyed = true;
            foreach (GameObject go in Objects) go.components.ForEach(c => c.destroyed = true);
            Objects.Clear();
            Coroutines.Clear();
            Doomed.Clear();
            Sleeping.Clear();
            Log.Clear();
            _pendingLevel = null;
            _hovered = _pressed = null;
            Time.now = 0;
            Time.frameCount = 0;
            Input.button = Input.wasButton = false;
            Application.loadedLevelName = null;
        }

        #region waking

        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour) || !c.gameObject.inScene) return;
            if (_holdWake > 0) Sleeping.Add(c);
            else if (c.gameObject.activeInHierarchy) Wake((MonoBehaviour)c);
        }

        /// <summary>Objects made inside hold their Awake until the whole batch stands, then wake parent first.</summary>
        internal static void Batch(Action build)
        {
            _holdWake++;
            try { build(); }
            finally { _holdWake--; }
            if (_holdWake > 0) return;
            List<Component> batch = Sleeping.ToList();
            Sleeping.Clear();
            foreach (GameObject go in batch.Select(c => c.gameObject).Distinct().ToList()
                .Select(g => g.transform.root).Distinct().SelectMany(r => r.SelfAndDescendants()).Select(t => t.gameObject))
            {
                if (!go.activeInHierarchy) continue;
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) Wake(b);
            }
        }

        private static void Wake(MonoBehaviour b)
        {
            if (b.awoken || b.destroyed) return;
            b.awoken = true;
            Messages.Call(b, "Awake", null);
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Messages.Call(b, "OnEnable", null);
        }

        /// <summary>Sets activeSelf on the chosen objects under go, then wakes or disables what changed.</summary>
        internal static void ChangeActive(GameObject go, Func<GameObject, bool> chosen, bool value)
        {
            List<GameObject> tree = go.transform.SelfAndDescendants().Select(t => t.gameObject).ToList();
            List<bool> before = tree.Select(g => g.activeInHierarchy).ToList();
            foreach (GameObject g in tree.Where(chosen)) g.activeSelf = value;
            if (!go.inScene || _holdWake > 0) return;
            for (int i = 0; i < tree.Count; i++)
            {
                if (before[i] == tree[i].activeInHierarchy) continue;
                foreach (MonoBehaviour b in tree[i].components.OfType<MonoBehaviour>().ToList())
                {
                    if (value && !b.awoken) Wake(b);
                    else if (b.enabled && b.awoken) Messages.Call(b, value ? "OnEnable" : "OnDisable", null);
                }
            }
        }

        #endregion waking

        #region frames

        /// <summary>Moves the pointer and sets the left button; messages follow on the next frame.</summary>
        public static void SetPointer(float x, float y, bool pressed)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Input.button = pressed;
        }

        /// <summary>Runs frames of dt seconds each until the given game time has passed.</summary>
        public static void Run(float seconds, float dt = 1f / 30)
        {
            double end = Time.now + seconds - 1e-6;
            do Frame(dt); while (Time.now < end);
        }

        /// <summary>One frame: Start, mouse messages, Update, coroutines, then destroys and a level load.</summary>
        public static void Frame(float dt)
        {
            _inFrame = true;
            Time.deltaTime = dt;
            Time.now += dt;
            Time.frameCount++;
            foreach (MonoBehaviour b in Live().Where(b => !b.started).ToList())
            {
                if (!IsLive(b) || b.started) continue;
                b.started = true;
                Messages.Call(b, "Start", null);
            }
            Mouse();
            // Update reaches scripts in scene order, parents before children and each object's
            // components in the order they were added; Unity leaves the order across scripts
            // undefined unless an execution order is set.
            foreach (MonoBehaviour b in Live().Where(b => b.started).ToList())
            {
                if (IsLive(b)) Messages.Call(b, "Update", null);
            }
            foreach (Coroutine c in Coroutines.ToList())
            {
                if (!c.done && Time.frameCount >= c.resumeFrame && Time.now >= c.resumeAt - 1e-6
                    && (c.waitingFor == null || c.waitingFor.done)) Step(c);
            }
            Coroutines.RemoveAll(c => c.done);
            Input.wasButton = Input.button;
            _inFrame = false;
            foreach (KeyValuePair<double, Object> d in Doomed.Where(d => d.Key <= Time.now + 1e-6).ToList())
            {
                Doomed.Remove(d);
                DestroyNow(d.Value);
            }
            if (_pendingLevel != null)
            {
                string level = _pendingLevel;
                _pendingLevel = null;
                LoadLevel(level);
            }
        }

        private static IEnumerable<MonoBehaviour> Live()
        {
            return SceneObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(IsLive);
        }

        private static bool IsLive(MonoBehaviour b)
        {
            return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;
        }

        private static void Mouse()
        {
            Vector3 point = Camera.main == null ? Input.mousePosition : Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Collider hit = Physics.HitTest(point);
            // Hovering sends only OnMouseEnter and OnMouseExit; Unity also sends OnMouseOver on
            // every frame the pointer stays over a collider.
            if (hit != _hovered)
            {
                Send(_hovered, "OnMouseExit");
                _hovered = hit;
                Send(hit, "OnMouseEnter");
            }
            if (Input.GetMouseButtonDown(0))
            {
                _pressed = hit;
                Send(hit, "OnMouseDown");
            }
            else if (Input.GetMouseButton(0)) Send(_pressed, "OnMouseDrag");
            else if (Input.GetMouseButtonUp(0))
            {
                Collider pressed = _pressed;
                _pressed = null;
                Send(pressed, "OnMouseUp");
                if (pressed != null && pressed == hit) Send(hit, "OnMouseUpAsButton");
            }
        }

        private static void Send(Collider c, string message)
        {
            if (c != null) c.gameObject.SendMessage(message, null, SendMessageOptions.DontRequireReceiver);
        }

        #endregion frames

        #region coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            Coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in Coroutines.Where(c => c.owner == (Object)owner)) c.done = true;
        }

        /// <summary>Runs to the next yield; a coroutine ends with its owner or its owner's activity.</summary>
        private static void Step(Coroutine c)
        {
            c.waitingFor = null;
            // A coroutine whose owner turns inactive ends only when it next comes due, so one
            // reactivated before then resumes; Unity stops an object's coroutines as soon as it is
            // deactivated.
            if (c.owner == null || !c.owner.gameObject.activeInHierarchy || !Messages.Guard(() => c.routine.MoveNext()))
            {
                c.done = true;
                return;
            }
            object current = c.routine.Current;
            WaitForSeconds wait = current as WaitForSeconds;
            c.resumeAt = wait == null ? 0 : Time.now + wait.seconds;
            // Any yielded value other than WaitForSeconds resumes on the next frame's coroutine
            // pass; Unity runs some yield types, such as WaitForEndOfFrame, later in the same
            // frame.
            c.resumeFrame = wait == null ? Time.frameCount + 1 : 0;
            c.waitingFor = current as Coroutine;
        }

        #endregion coroutines

        #region destroying and loading

        internal static void Destroy(Object obj, float delay)
        {
            // With no delay and no frame running the object goes at once; Unity's Destroy always
            // waits until after the current Update loop.
            if (delay > 0 || _inFrame) Doomed.Add(new KeyValuePair<double, Object>(Time.now + delay, obj));
            else DestroyNow(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                // Unity refuses to destroy a Transform component; this stub has no such check and
                // removes it like any other component.
                Component c = (Component)obj;
                Unhook(c);
                c.gameObject.components.Remove(c);
                return;
            }
            List<GameObject> tree = go.transform.SelfAndDescendants().Select(t => t.gameObject).ToList();
            foreach (GameObject g in tree) g.components.ToList().ForEach(Unhook);
            foreach (GameObject g in tree) g.destroyed = true;
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            Objects.RemoveAll(g => g.destroyed);
        }

        private static void Unhook(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && b.awoken && !c.destroyed)
            {
                if (b.enabled && b.gameObject.activeInHierarchy) Messages.Call(b, "OnDisable", null);
                Messages.Call(b, "OnDestroy", null);
            }
            c.destroyed = true;
        }

        /// <summary>Inside a frame the load waits for the frame's end, as in Unity; outside it runs at once.</summary>
        internal static void LoadLevel(string name)
        {
            if (Array.IndexOf(Scenes, name) < 0)
            {
                Write("ERROR", "Level '" + name + "' is not in the scene list");
                return;
            }
            if (_inFrame)
            {
                _pendingLevel = name;
                return;
            }
            foreach (GameObject root in SceneObjects().Where(g => g.transform.parent == null && !g.keptOnLoad).ToList())
            {
                DestroyNow(root);
            }
            Application.loadedLevelName = name;
            Application.loadedLevel = Array.IndexOf(Scenes, name);
            Write("LOG", "= Scene " + name + " =");
            Batch(() => SceneBuilder(name));
        }

        #endregion destroying and loading
    }
}
