// Stand-in for the engine's player loop and message dispatch (the engine itself can't be had here).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class GUIRecord
    {
        public string kind, text, style, texture;
        public Rect rect;
        public bool enabled;
        public Color color;
    }

    public static class Engine
    {
        public static bool quit;
        public static Action<string> log = Console.WriteLine;
        public static List<GUIRecord> drawn = new List<GUIRecord>();
        public static IEnumerable<GameObject> objects => list;

        internal static readonly List<GameObject> list = new List<GameObject>();
        internal static int frame;
        internal static double clock;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public static void Reset()
        {
            list.Clear();
            frame = 0;
            clock = 0;
            quit = false;
            drawn = new List<GUIRecord>();
            // Reset sets a fixed frame length of 1/60 second; Unity measures the real duration of
            // each frame instead.
            Time.deltaTime = 1f / 60f;
            Time.timeScale = 1f;
            Screen.width = 1280;
            Screen.height = 720;
            Input.Reset();
            GUI.ResetAll();
            PlayerPrefs.Forget();
            Application.loadedLevelName = null;
        }

        public static void RunFrame()
        {
            List<Event> events = Input.BeginFrame();
            Each(null);
            // No FixedUpdate or physics step runs in this loop, unlike Unity's player loop.
            Each("Update");
            foreach (GameObject go in list.ToArray())
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                    foreach (Coroutine co in mb.coroutines.ToArray())
                        if (co.Ready && go.activeInHierarchy) co.Step();
            Each("LateUpdate");
            // Unity sends a Layout event before each of these; here OnGUI sees only the frame's
            // input events and one Repaint at the end.
            events.Add(new Event(EventType.Repaint, Input.GuiMouse(Input.mousePosition)));
            foreach (Event e in events)
            {
                Event.current = e;
                if (e.type == EventType.Repaint) { drawn = new List<GUIRecord>(); GUI.modalDrawn = false; }
                Each("OnGUI");
                if (e.type == EventType.Repaint) GUI.modalOpen = GUI.modalDrawn;
                if (e.type == EventType.MouseUp) GUI.hot = null;
            }
            clock += (double)Time.deltaTime * Time.timeScale;
            frame++;
            Input.EndFrame();
        }

        // Sends a message to every enabled behaviour on an active object, in creation order, starting it first if needed.
        static void Each(string message)
        {
            foreach (GameObject go in list.ToArray())
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is Behaviour b) || !Live(b)) continue;
                    if (!b.started)
                    {
                        b.started = true;
                        Send(b, "Start");
                        if (!Live(b)) continue;
                    }
                    if (message == null) continue;
                    if (message == "OnGUI") GUI.BeginCall();
                    Send(b, message);
                }
        }

        static bool Live(Behaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        internal static void Send(Component c, string message)
        {
            Type type = c.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null; t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                        null, Type.EmptyTypes, null);
                messages[(type, message)] = m;
            }
            if (m == null) return;
            try { m.Invoke(c, null); }
            catch (TargetInvocationException e) { Report(c, message, e.InnerException ?? e); }
        }

        // The engine logs a failing message and goes on.
        internal static void Report(Component c, string message, Exception e)
        {
            MethodBase at = e.TargetSite;
            log("[error] " + c.GetType().Name + "." + message + ": " + e.GetType().Name + ": " + e.Message +
                (at == null ? "" : " (in " + at.DeclaringType?.Name + "." + at.Name + ")"));
        }

        // Awake on first activation, then OnEnable if the component is enabled.
        internal static void Activate(Component c)
        {
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
            if (!c.enabledSent && !c.destroyed && !(c is Behaviour b && !b.enabled) && c.gameObject.activeInHierarchy)
            {
                c.enabledSent = true;
                Send(c, "OnEnable");
            }
        }

        internal static void Deactivate(Component c)
        {
            if (c.enabledSent) { c.enabledSent = false; Send(c, "OnDisable"); }
            (c as MonoBehaviour)?.StopAllCoroutines();
        }

        // After a change to go's activeSelf or parent: tell its subtree if its activeInHierarchy changed.
        internal static void Propagate(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (now != was) Walk(go, now, true);
        }

        static void Walk(GameObject go, bool active, bool root)
        {
            if (!root && !go.activeSelf) return;
            foreach (Component c in go.components.ToArray())
                if (active) Activate(c); else Deactivate(c);
            foreach (Transform child in go.transform.children.ToArray())
                Walk(child.gameObject, active, false);
        }
    }
}
