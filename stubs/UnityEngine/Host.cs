// Stand-in for the Unity engine: the player loop. It keeps the scene's objects, runs the frames
// (Start, FixedUpdate, Update, coroutines, Invoke, OnGUI, then the end-of-frame destroys), switches
// scenes through the builders the host registers, and offers the host's input: clicks, pointer
// presses, typing, drags, triggers, collisions, platform messages, pause and quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 0.02f;

        // Scene builders by scene name: they make the scene's objects, as the engine would from
        // the scene file.
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static TextWriter Output = Console.Out;
        public static bool MouseHeld;

        internal static bool BuildingAsset;
        internal static bool DeferAwake;
        internal static double Now;
        static long frame;
        static bool paused;
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Tuple<MonoBehaviour, string, double>> invokes = new List<Tuple<MonoBehaviour, string, double>>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<GameObject, List<string>> labels = new Dictionary<GameObject, List<string>>();
        static AsyncOperation sceneLoad;
        static MonoBehaviour current;

        internal static void AddRoot(GameObject go) { if (!go.asset) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

        // Every scene object, parents before children, in creation and sibling order.
        internal static List<GameObject> Objects()
        {
            var list = new List<GameObject>();
            foreach (GameObject r in roots.ToArray())
            {
                Collect(r.transform, list);
            }
            return list;
        }

        static void Collect(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform c in t.children.ToArray())
            {
                Collect(c, list);
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return Objects().SelectMany(go => go.GetComponents<MonoBehaviour>()).ToList();
        }

        static bool Live(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        // ---- lifecycle ----

        internal static void Awake(MonoBehaviour mb)
        {
            mb.awoken = true;
            Message(mb, "Awake", null);
        }

        internal static void AwakeTree(GameObject go)
        {
            if (DeferAwake || go.asset || !go.activeInHierarchy)
            {
                return;
            }
            var list = new List<GameObject>();
            Collect(go.transform, list);
            foreach (GameObject g in list)
            {
                foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>())
                {
                    if (!mb.awoken && g.activeInHierarchy)
                    {
                        Awake(mb);
                    }
                }
            }
        }

        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        static MethodInfo Method(Type type, string name, int args)
        {
            string key = type.FullName + "." + name + "/" + args;
            if (!methods.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
                }
                methods[key] = found;
            }
            return found;
        }

        // Calls a message method by name (private ones too); an exception is logged, as in Unity.
        internal static object Message(MonoBehaviour mb, string name, object[] args)
        {
            MethodInfo m = Method(mb.GetType(), name, args == null ? 0 : args.Length);
            if (m == null && args != null && args.Length == 1)
            {
                m = Method(mb.GetType(), name, 0);
                args = null;
            }
            if (m == null)
            {
                return null;
            }
            MonoBehaviour outer = current;
            current = mb;
            try
            {
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
            finally
            {
                current = outer;
            }
        }

        // ---- frames ----

        public static void Frame()
        {
            if (paused)
            {
                return;
            }
            frame++;
            Now = frame * (double)FrameTime;
            for (int pass = 0; pass < 10; pass++)
            {
                var toStart = Behaviours().Where(mb => Live(mb) && mb.awoken && !mb.started).ToList();
                if (toStart.Count == 0)
                {
                    break;
                }
                foreach (MonoBehaviour mb in toStart)
                {
                    mb.started = true;
                    if (Message(mb, "Start", null) is IEnumerator routine)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }
            IEnumerable<MonoBehaviour> behaviours = Behaviours();
            // FixedUpdate runs exactly once per frame because the fixed step equals the frame
            // time, while Unity runs it zero or more times per frame as real time requires.
            foreach (string step in new[] { "FixedUpdate", "Update" })
            {
                foreach (MonoBehaviour mb in behaviours)
                {
                    if (Live(mb) && mb.started)
                    {
                        Message(mb, step, null);
                    }
                }
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (coroutines.Contains(co) && Ready(co))
                {
                    Step(co);
                }
            }
            foreach (var inv in invokes.ToArray())
            {
                if (inv.Item3 <= Now + 1e-6)
                {
                    invokes.Remove(inv);
                    if (!inv.Item1.destroyed)
                    {
                        Message(inv.Item1, inv.Item2, null);
                    }
                }
            }
            if (sceneLoad != null && sceneLoad.allowSceneActivation)
            {
                AsyncOperation op = sceneLoad;
                sceneLoad = null;
                LoadScene(op.scene);
                op.progress = 1;
                op.isDone = true;
            }
            labels.Clear();
            // OnGUI is called once per frame here, while Unity calls it several times per frame,
            // once for each GUI event such as layout and repaint.
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (Live(mb) && mb.started)
                {
                    Message(mb, "OnGUI", null);
                }
            }
            EndOfFrame();
        }

        // Runs the frames of this much game time.
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
            {
                Frame();
            }
        }

        internal static void AddLabel(string text)
        {
            if (current != null)
            {
                if (!labels.ContainsKey(current.gameObject))
                {
                    labels[current.gameObject] = new List<string>();
                }
                labels[current.gameObject].Add(text);
            }
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static bool Ready(Coroutine co)
        {
            if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
            {
                coroutines.Remove(co);
                return false;
            }
            return co.until != null ? co.until() : frame >= co.resumeFrame && Now >= co.resumeAt - 1e-6;
        }

        static void Step(Coroutine co)
        {
            MonoBehaviour outer = current;
            current = co.owner;
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            finally
            {
                current = outer;
            }
            if (!more)
            {
                coroutines.Remove(co);
                return;
            }
            object y = co.routine.Current;
            co.until = null;
            co.resumeFrame = frame + 1;
            co.resumeAt = 0;
            // Yielding null, a nested Coroutine or any type not checked below resumes on the next
            // frame, while Unity waits for a nested coroutine to finish.
            if (y is WaitForSeconds w)
            {
                co.resumeAt = Now + w.seconds;
            }
            else if (y is AsyncOperation op)
            {
                co.until = () => op.isDone;
            }
            else if (y is WWW www)
            {
                co.until = () => www.isDone;
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            coroutines.RemoveAll(c => c.owner == (object)owner);
        }

        internal static void StopInactiveCoroutines()
        {
            coroutines.RemoveAll(c => !c.owner.gameObject.activeInHierarchy);
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time)
        {
            invokes.Add(Tuple.Create(mb, method, Now + time));
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj)
        {
            if ((object)obj != null && !destroyQueue.Contains(obj))
            {
                destroyQueue.Add(obj);
            }
        }

        static void EndOfFrame()
        {
            foreach (Object obj in destroyQueue.ToArray())
            {
                DestroyNow(obj);
            }
            destroyQueue.Clear();
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                var list = new List<GameObject>();
                Collect(go.transform, list);
                foreach (GameObject g in list)
                {
                    // Only OnDestroy is sent here, while Unity calls OnDisable on enabled
                    // behaviours before OnDestroy.
                    foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>())
                    {
                        if (mb.awoken)
                        {
                            Message(mb, "OnDestroy", null);
                        }
                    }
                }
                foreach (GameObject g in list)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components)
                    {
                        c.destroyed = true;
                    }
                }
                Transform t = go.transform;
                if (t.parentT != null)
                {
                    t.parentT.children.Remove(t);
                }
                roots.Remove(go);
                coroutines.RemoveAll(c => c.owner.destroyed);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    Message(mb, "OnDestroy", null);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                coroutines.RemoveAll(co => co.owner.destroyed);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        // ---- scenes ----

        // Destroys every object that DontDestroyOnLoad does not keep and runs the scene's builder.
        public static void LoadScene(string name)
        {
            // Old objects are destroyed at once, not at the end of the frame, and the new scene is
            // built within this call, while Unity's LoadScene completes in the next frame.
            foreach (GameObject r in roots.ToArray())
            {
                if (!r.keep)
                {
                    DestroyNow(r);
                }
            }
            var before = new HashSet<GameObject>(roots);
            DeferAwake = true;
            try
            {
                // A name with no registered builder throws KeyNotFoundException here, while Unity
                // logs an error for a scene that is not in the build settings.
                Scenes[name]();
            }
            finally
            {
                DeferAwake = false;
            }
            foreach (GameObject r in roots.ToArray())
            {
                if (!before.Contains(r))
                {
                    AwakeTree(r);
                }
            }
        }

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            sceneLoad = new AsyncOperation { scene = name, progress = 0.9f };
            return sceneLoad;
        }

        // ---- Instantiate ----

        internal static GameObject Clone(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            go.activeSelfFlag = src.activeSelfFlag;
            map[src] = go;
            map[src.transform] = go.transform;
            Transform t = go.transform;
            t.localPosition = src.transform.localPosition;
            t.localRotation = src.transform.localRotation;
            t.localScale = src.transform.localScale;
            if (parent != null)
            {
                roots.Remove(go);
                t.parentT = parent;
                parent.children.Add(t);
            }
            foreach (Component c in src.components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.go = go;
                    go.components.Add(copy);
                    map[c] = copy;
                }
            }
            foreach (Transform child in src.transform.children)
            {
                Clone(child.gameObject, t, map);
            }
            return go;
        }

        // Copies the fields Unity would serialize (public or [SerializeField]); references into the
        // copied hierarchy point at the copies; events keep no listeners.
        internal static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type type = src.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute))) || f.IsDefined(typeof(SerializeField));
                    // No listeners are copied, while Unity's Instantiate keeps the persistent
                    // listeners set on a UnityEvent in the Inspector.
                    if (!serialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            // Other reference values, such as instances of [Serializable] classes, are shared with
            // the source, while Unity's Instantiate gives the copy its own deep copy.
            return value;
        }

        // ---- the host's input ----

        // The first active object whose path ends with the given path of names.
        public static GameObject Find(string path)
        {
            foreach (GameObject go in Objects())
            {
                string p = PathOf(go);
                if (go.activeInHierarchy && (p == path || p.EndsWith("/" + path)))
                {
                    return go;
                }
            }
            throw new InvalidOperationException("no active object " + path);
        }

        static string PathOf(GameObject go)
        {
            Transform t = go.transform;
            return t.parentT == null ? go.name : PathOf(t.parentT.gameObject) + "/" + go.name;
        }

        static T Need<T>(string path)
        {
            T c = Find(path).GetComponent<T>();
            if (c == null)
            {
                throw new InvalidOperationException(path + " has no " + typeof(T).Name);
            }
            return c;
        }

        // Runs a handler of the host's input; an exception in a script is logged, as in Unity.
        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public static void Click(string path)
        {
            Button b = Need<Button>(path);
            Guard(() => b.onClick.Invoke());
        }

        // A pointer press holds the mouse button until Up.
        public static void Down(string path)
        {
            MouseHeld = true;
            Pointer(path, EventTriggerType.PointerDown);
        }

        public static void Up(string path)
        {
            MouseHeld = false;
            Pointer(path, EventTriggerType.PointerUp);
        }

        static void Pointer(string path, EventTriggerType type)
        {
            EventTrigger trigger = Need<EventTrigger>(path);
            foreach (EventTrigger.Entry e in trigger.triggers.ToArray())
            {
                if (e.eventID == type)
                {
                    Guard(() => e.callback.Invoke(new PointerEventData()));
                }
            }
        }

        public static void Type(string path, string text)
        {
            Need<InputField>(path).text = text;
        }

        // Drags the list to a normalized position and lets go: the end-of-drag handlers run.
        public static void Drag(string path, float position)
        {
            GameObject go = Find(path);
            Need<ScrollRect>(path).horizontalNormalizedPosition = position;
            foreach (IEndDragHandler h in go.GetComponents<IEndDragHandler>())
            {
                Guard(() => h.OnEndDrag(new PointerEventData()));
            }
        }

        // The car enters the trigger collider at the path.
        public static void Trigger(string car, string path)
        {
            Collider collider = Need<Collider>(path);
            foreach (MonoBehaviour mb in Find(car).GetComponents<MonoBehaviour>())
            {
                Message(mb, "OnTriggerEnter", new object[] { collider });
            }
        }

        // The car leaves the object at the path.
        public static void Leave(string car, string path)
        {
            var collision = new Collision(Need<Collider>(path));
            foreach (MonoBehaviour mb in Find(car).GetComponents<MonoBehaviour>())
            {
                Message(mb, "OnCollisionExit", new object[] { collision });
            }
        }

        // A platform message, as UnitySendMessage delivers it.
        public static void Send(string path, string message, string arg)
        {
            Find(path).SendMessage(message, arg);
        }

        public static void Pause()
        {
            Broadcast("OnApplicationFocus", false);
            Broadcast("OnApplicationPause", true);
            paused = true;
        }

        public static void Resume()
        {
            paused = false;
            Broadcast("OnApplicationPause", false);
            Broadcast("OnApplicationFocus", true);
        }

        static void Broadcast(string message, bool value)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.awoken)
                {
                    Message(mb, message, new object[] { value });
                }
            }
        }

        // The app ends: every object is destroyed.
        public static void Quit()
        {
            // No OnApplicationQuit is sent before the objects are destroyed, though Unity sends it
            // first; each root still gets OnDestroy through DestroyNow.
            foreach (GameObject r in roots.ToArray())
            {
                DestroyNow(r);
            }
        }

        // The stand-in's screen: the active objects under the path with their texts, sprites
        // and GUI labels.
        public static string Show(string path = null)
        {
            var sb = new StringBuilder();
            foreach (GameObject r in path == null ? roots.ToList() : new List<GameObject> { Find(path) })
            {
                ShowTree(r.transform, 0, sb);
            }
            return sb.ToString();
        }

        static void ShowTree(Transform t, int depth, StringBuilder sb)
        {
            GameObject go = t.gameObject;
            if (!go.activeSelf)
            {
                return;
            }
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (Text text in go.GetComponents<Text>())
            {
                sb.Append(" \"").Append(text.text).Append('"');
            }
            foreach (Image image in go.GetComponents<Image>())
            {
                sb.Append(" [").Append(image.sprite == null ? "no sprite" : image.sprite.name).Append(image.fillAmount < 1 ? " " + image.fillAmount.ToString("0.00") : string.Empty).Append(']');
            }
            if (labels.TryGetValue(go, out List<string> list))
            {
                foreach (string l in list)
                {
                    sb.Append(" label \"").Append(l).Append('"');
                }
            }
            sb.AppendLine();
            foreach (Transform c in t.children)
            {
                ShowTree(c, depth + 1, sb);
            }
        }

        // A clean start, as a new run of the app: every object destroyed, the game's singleton
        // fields cleared (Unity's domain reload), time at zero, saves and StreamingAssets in dataPath.
        public static void Reset(string dataPath)
        {
            paused = false;
            Quit();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            labels.Clear();
            sceneLoad = null;
            MouseHeld = false;
            frame = 0;
            Now = 0;
            foreach (Type type in typeof(Host).Assembly.GetTypes())
            {
                if (type.ContainsGenericParameters)
                {
                    continue;
                }
                foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Only static fields typed as their own class or as a UnityEngine.Object are
                    // cleared; other statics such as counters, lists or strings keep their values,
                    // unlike a real domain reload, which resets every static field.
                    if (!f.IsLiteral && !f.IsInitOnly && (f.FieldType == type || typeof(Object).IsAssignableFrom(f.FieldType)))
                    {
                        f.SetValue(null, null);
                    }
                }
            }
            Application.persistentDataPath = dataPath;
            Application.streamingAssetsPath = Path.Combine(dataPath, "StreamingAssets");
        }
    }

    // Builds a view (Resources/<path>.prefab): one object a line, "<path or .> [Component ...]
    // [@x,y,z]"; a # at the start of a line or after a space starts a comment.
    static class View
    {
        static Dictionary<string, Type> types;

        internal static GameObject Load(string name, string[] lines)
        {
            if (types == null)
            {
                types = new Dictionary<string, Type>();
                foreach (Type t in typeof(View).Assembly.GetTypes())
                {
                    if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
                    {
                        types[t.Name] = t;
                    }
                }
            }
            Host.BuildingAsset = true;
            try
            {
                var root = new GameObject(name);
                foreach (string raw in lines)
                {
                    var tokens = new List<string>();
                    foreach (string token in raw.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (token.StartsWith("#"))
                        {
                            break;
                        }
                        tokens.Add(token);
                    }
                    if (tokens.Count == 0)
                    {
                        continue;
                    }
                    Transform t = tokens[0] == "." ? root.transform : Make(root.transform, tokens[0]);
                    foreach (string token in tokens.Skip(1))
                    {
                        if (token.StartsWith("@"))
                        {
                            float[] v = token.Substring(1).Split(',').Select(s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                            t.localPosition = new Vector3(v[0], v[1], v[2]);
                        }
                        else
                        {
                            t.gameObject.AddComponent(types[token]);
                        }
                    }
                }
                return root;
            }
            finally
            {
                Host.BuildingAsset = false;
            }
        }

        static Transform Make(Transform root, string path)
        {
            Transform t = root;
            foreach (string part in path.Split('/'))
            {
                Transform next = t.Find(part);
                if (next == null)
                {
                    next = new GameObject(part).transform;
                    next.parentT = t;
                    t.children.Add(next);
                }
                t = next;
            }
            return t;
        }
    }
}
