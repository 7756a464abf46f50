// Stand-in for the Unity engine: the one scene, its frame loop, messages, invokes and 2D triggers.
// EngineHost is the Unity player's side: the host program calls it to run frames and give input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    internal static class Scene
    {
        internal class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float due;
            public float rate;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Collider2D> colliders = new List<Collider2D>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<Object> destroyQueue = new List<Object>();
        // Pointer events from the host, run after the Updates as Unity's event system does.
        internal static List<Action> pointerEvents = new List<Action>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo m;
            if (methods.TryGetValue((type, name), out m))
                return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name == name && mi.GetParameters().Length <= 1)
                    {
                        m = mi;
                        break;
                    }
                }
            }
            methods[(type, name)] = m;
            return m;
        }

        /// <summary>Calls a message by name, whatever its access. An exception is logged and the frame goes on.</summary>
        internal static void Send(Component c, string name, object arg = null)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null)
                return;
            try
            {
                m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void Register(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
                behaviours.Add(mb);
            Collider2D col = c as Collider2D;
            if (col != null)
                colliders.Add(col);
        }

        internal static void Enable(Component c, string message = "OnEnable")
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.enabled)
                Send(mb, message);
        }

        /// <summary>OnEnable (or OnDisable) to the components of go and of the objects below it that are set active.</summary>
        internal static void EnableTree(GameObject go, string message = "OnEnable")
        {
            foreach (Component c in go.components.ToArray())
                Enable(c, message);
            foreach (Transform t in go.transform.children.ToArray())
                if (t.gameObject.activeSelf)
                    EnableTree(t.gameObject, message);
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform t in go.transform.children)
                foreach (GameObject g in Tree(t.gameObject))
                    yield return g;
        }

        /// <summary>
        /// Instantiate: each component a new instance (field initialisers run), public fields copied
        /// (all fields of the engine's own components), references inside the tree pointed at the copies.
        /// </summary>
        internal static GameObject CloneTree(GameObject src)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CloneObject(src, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                Component from = pair.Key as Component;
                if (from != null && !(from is Transform))
                    CopyFields(from, (Component)pair.Value, map);
            }
            foreach (GameObject go in Tree(root))
            {
                objects.Add(go);
                foreach (Component c in go.components)
                    Register(c);
            }
            // The copies get OnEnable only, whereas Unity sends them Awake first.
            if (root.activeSelf)
                EnableTree(root);
            return root;
        }

        static GameObject CloneObject(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name, true);
            go.isAsset = false;
            go.tag = src.tag;
            go.SetActive(src.activeSelf);
            Transform st = src.transform;
            Transform t = go.transform.PromoteTo(st.GetType());
            t.m_localPosition = st.m_localPosition;
            t.m_localRotation = st.m_localRotation;
            t.m_localScale = st.m_localScale;
            RectTransform rt = t as RectTransform;
            if (rt != null)
            {
                rt.pivot = ((RectTransform)st).pivot;
                rt.sizeDelta = ((RectTransform)st).sizeDelta;
            }
            if (parent != null)
            {
                t.m_parent = parent;
                parent.children.Add(t);
            }
            map[src] = go;
            map[st] = t;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType());
                copy.m_gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.children)
                if (!child.destroyed)
                    CloneObject(child.gameObject, t, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(Component) && type != typeof(Object); type = type.BaseType)
            {
                bool engine = type.Assembly == typeof(Scene).Assembly;
                // Only public fields of the game's own types are read, and a class-type field that
                // is not an engine object, array or List keeps the copy's initial value, no
                // serialization attributes being looked at; Unity's Instantiate also copies
                // serialized private fields and serializable classes and skips NonSerialized
                // public fields.
                BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly | (engine ? BindingFlags.NonPublic : 0);
                foreach (FieldInfo f in type.GetFields(flags))
                {
                    object value = f.GetValue(from);
                    Type ft = f.FieldType;
                    if (ft.IsValueType || ft == typeof(string))
                        f.SetValue(to, value);
                    else if (typeof(Object).IsAssignableFrom(ft))
                        f.SetValue(to, Map(value, map));
                    else if (ft.IsArray && value != null)
                    {
                        Array a = (Array)((Array)value).Clone();
                        for (int i = 0; i < a.Length; i++)
                            a.SetValue(Map(a.GetValue(i), map), i);
                        f.SetValue(to, a);
                    }
                    else if (value is IList && ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        IList list = (IList)Activator.CreateInstance(ft);
                        foreach (object o in (IList)value)
                            list.Add(Map(o, map));
                        f.SetValue(to, list);
                    }
                }
            }
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            Object copy;
            if (!ReferenceEquals(o, null) && map.TryGetValue(o, out copy))
                return copy;
            return value;
        }

        static void Destroy(Object obj)
        {
            // The destroyed behaviours get no OnDisable or OnDestroy here, whereas Unity sends
            // both.
            if (obj.destroyed)
                return;
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null)
            {
                foreach (Transform t in go.transform.children.ToArray())
                    Destroy(t.gameObject);
                Transform parent = go.transform.m_parent;
                if (parent != null)
                    parent.children.Remove(go.transform);
                foreach (Component comp in go.components.ToArray())
                    Destroy(comp);
                objects.Remove(go);
                go.destroyed = true;
            }
            else if (c != null && !(c is Transform))
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                behaviours.Remove(c as MonoBehaviour);
                colliders.Remove(c as Collider2D);
            }
            else if (c != null)
                c.destroyed = true;
            else
                obj.destroyed = true;
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        internal static void Frame()
        {
            // Unlike Unity's loop, no FixedUpdate or LateUpdate is sent, and triggers are worked
            // out before any Start of the frame.
            Time.time += Time.deltaTime;
            Input.NextFrame();
            Triggers();
            // Starts, including those of components made by another Start.
            for (bool more = true; more;)
            {
                more = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (!mb.started && Runs(mb))
                    {
                        mb.started = true;
                        more = true;
                        Send(mb, "Start");
                    }
                }
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && Runs(mb))
                    Send(mb, "Update");
            foreach (Action pointerEvent in pointerEvents.ToArray())
                pointerEvent();
            pointerEvents.Clear();
            RunInvokes();
            foreach (Object o in destroyQueue.ToArray())
                Destroy(o);
            destroyQueue.Clear();
            AudioSource.Advance(Time.deltaTime);
        }

        static void RunInvokes()
        {
            List<Invocation> due = invokes.FindAll(i => i.due <= Time.time + 1e-4f);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (Invocation inv in due)
            {
                if (inv.target.destroyed || !invokes.Contains(inv))
                {
                    invokes.Remove(inv);
                    continue;
                }
                if (inv.rate > 0)
                    inv.due += inv.rate;
                else
                    invokes.Remove(inv);
                // A method name that is not found is passed over silently, whereas Unity logs an
                // error for an Invoke it cannot call.
                Send(inv.target, inv.method);
            }
            invokes.RemoveAll(i => i.target.destroyed);
        }

        /// <summary>
        /// 2D triggers: enabled colliders on active objects, a pair counting where a Rigidbody2D is on
        /// either side (on the collider's object or a parent). Enter, Stay and Exit go to both colliders'
        /// objects and to each rigidbody's object.
        /// </summary>
        static void Triggers()
        {
            // No trigger flag is checked, so any overlapping pair with a rigidbody counts; Unity
            // sends trigger messages only when one of the colliders is a trigger, and collision
            // messages otherwise.
            List<Collider2D> live = colliders.FindAll(c => c.enabled && !c.destroyed && c.gameObject.activeInHierarchy);
            foreach (Collider2D c in live)
                c.Measure();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            List<Collider2D> moving = live.FindAll(c => c.body != null);
            foreach (Collider2D a in moving)
            {
                foreach (Collider2D b in live)
                {
                    // A pair of two moving colliders is looked at once, from the one made first.
                    if ((b.body != null && b.id <= a.id) || a.body == b.body || !a.Overlaps(b))
                        continue;
                    now.Add(a.id < b.id ? (a, b) : (b, a));
                }
            }
            foreach ((Collider2D, Collider2D) pair in contacts)
                if (!now.Contains(pair))
                    Tell(pair, "OnTriggerExit2D");
            foreach ((Collider2D, Collider2D) pair in now)
                Tell(pair, contacts.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            contacts = now;
        }

        static void Tell((Collider2D, Collider2D) pair, string message)
        {
            TellSide(pair.Item1, pair.Item2, message);
            TellSide(pair.Item2, pair.Item1, message);
        }

        static void TellSide(Collider2D self, Collider2D other, string message)
        {
            TellObject(self.gameObject, other, message);
            Rigidbody2D rb = self.body;
            if (rb != null && rb.gameObject != self.gameObject)
                TellObject(rb.gameObject, other, message);
        }

        static void TellObject(GameObject go, Collider2D other, string message)
        {
            if (go.destroyed)
                return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed)
                    Send(c, message, other);
        }
    }

    /// <summary>The Unity player's side of the engine: the host runs frames and gives input through it.</summary>
    public static class EngineHost
    {
        /// <summary>Names of the clips that AudioSources started, in order; the host empties it.</summary>
        public static List<string> soundsStarted = new List<string>();

        internal static bool quitRequested;

        /// <summary>True once the frame after Application.Quit has run and sent OnApplicationQuit.</summary>
        public static bool quitting { get; private set; }

        /// <summary>Runs one frame; after Application.Quit it sends OnApplicationQuit.</summary>
        public static void Frame()
        {
            Scene.Frame();
            if (quitRequested && !quitting)
            {
                quitting = true;
                SendToAll("OnApplicationQuit");
            }
        }

        public static void SendToAll(string message, object arg = null)
        {
            foreach (MonoBehaviour mb in Scene.behaviours.ToArray())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy)
                    Scene.Send(mb, message, arg);
        }

        public static IEnumerable<GameObject> roots
        {
            get { return Scene.objects.FindAll(o => o.transform.parent == null); }
        }

        public static void PressKey(KeyCode key) { Input.Press(key); }
        public static void HoldKey(KeyCode key) { Input.Hold(key); }
        public static void ReleaseKey(KeyCode key) { Input.Release(key); }

        /// <summary>
        /// A click on a UI object (Button, Toggle, pointer click handlers), given in the next frame.
        /// False if the object is not active.
        /// </summary>
        public static bool Click(GameObject go)
        {
            return Pointer(go, c =>
            {
                Selectable s = c as Selectable;
                if (s != null && (!s.enabled || !s.interactable))
                    return;
                if (c is Button)
                    ((Button)c).onClick.Invoke();
                if (c is Toggle)
                    ((Toggle)c).isOn = !((Toggle)c).isOn;
                if (c is IPointerClickHandler)
                    ((IPointerClickHandler)c).OnPointerClick(new PointerEventData());
            });
        }

        public static bool PointerDown(GameObject go)
        {
            return Pointer(go, c => { if (c is IPointerDownHandler) ((IPointerDownHandler)c).OnPointerDown(new PointerEventData()); });
        }

        public static bool PointerUp(GameObject go)
        {
            return Pointer(go, c => { if (c is IPointerUpHandler) ((IPointerUpHandler)c).OnPointerUp(new PointerEventData()); });
        }

        static bool Pointer(GameObject go, Action<Component> handle)
        {
            if (go == null || !go.activeInHierarchy)
                return false;
            Scene.pointerEvents.Add(() =>
            {
                // The event goes only to the components of go itself, whereas Unity's event system
                // passes it up to the nearest parent that handles it.
                foreach (Component c in go.components.ToArray())
                {
                    try
                    {
                        if (!c.destroyed)
                            handle(c);
                    }
                    catch (Exception e)
                    {
                        // As with messages, the error is logged and the frame goes on.
                        Debug.LogError(e);
                    }
                }
            });
            return true;
        }
    }
}
