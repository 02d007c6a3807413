// Stand-in for the engine's player loop and its global services (time, input, application,
// screen, preferences, log), with the host side that the start program drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host: builds levels, feeds input, runs frames and reads the text screen.</summary>
    public static class Host
    {
        public const float FrameTime = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float at, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
        internal static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        internal static readonly List<WeakReference<Object>> allObjects = new List<WeakReference<Object>>();
        static readonly Dictionary<(System.Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        static string pendingLevel;
        static GameObject mouseOver, mousePressed;

        /// <summary>Builds the objects of a level when the scripts load it (as a scene file would).</summary>
        public static Action<string> LevelBuilder;
        /// <summary>Where the log goes (besides <see cref="LogLines"/>).</summary>
        public static Action<string> Output = Console.WriteLine;
        public static readonly List<string> LogLines = new List<string>();
        public static bool QuitRequested { get; internal set; }
        public static readonly List<string> Levels = new List<string>();

        /// <summary>The text screen of the last frame: one line per GUI control drawn.</summary>
        public static List<string> Screen { get; private set; } = new List<string>();
        static List<string> drawing = new List<string>();
        static string click, typed;
        static readonly Dictionary<int, float> sliders = new Dictionary<int, float>();
        static int sliderCount;
        public static bool ClickDone { get; private set; }

        /// <summary>Puts the whole engine back to its first state.</summary>
        public static void Reset()
        {
            foreach (var g in objects.ToList()) g.DestroyNow();
            objects.Clear(); scripts.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); allObjects.Clear();
            LogLines.Clear(); Levels.Clear(); Screen = new List<string>(); drawing = new List<string>();
            pendingLevel = click = typed = null; sliders.Clear(); mouseOver = mousePressed = null;
            QuitRequested = false; LevelBuilder = null;
            Time.Reset(); Input.Reset(); Application.Reset(); UnityEngine.Screen.Reset(); PlayerPrefs.Reset();
            QualitySettings.currentLevel = QualityLevel.Good; AudioListener.volume = 1;
            GUIReset?.Invoke();
        }
        /// <summary>Other stand-in parts register their own resets here.</summary>
        public static event Action GUIReset;

        // ---- Input from the host ----
        public static void MoveMouse(float x, float y) => Input.queue.Add(("move", 0, null, x, y));
        public static void MouseDown(int button = 0) => Input.queue.Add(("down", button, null, 0, 0));
        public static void MouseUp(int button = 0) => Input.queue.Add(("up", button, null, 0, 0));
        public static void KeyDown(string key) => Input.queue.Add(("keydown", 0, key.ToLowerInvariant(), 0, 0));
        public static void KeyUp(string key) => Input.queue.Add(("keyup", 0, key.ToLowerInvariant(), 0, 0));
        public static void SetAxis(string name, float value) => Input.axes[name] = value;
        /// <summary>The next frame's control with this text (or style/texture name) reports a click.</summary>
        public static void Click(string text) { click = text; ClickDone = false; }
        /// <summary>The n-th slider (1-based, as numbered on the text screen) returns this value once.</summary>
        public static void SetSlider(int n, float value) => sliders[n] = value;
        /// <summary>The next text field drawn returns this text once.</summary>
        public static void Type(string text) => typed = text;

        /// <summary>Moves the mouse to where the object's centre shows through the main camera (a GUI
        /// element's: on the screen).</summary>
        public static bool PointAt(GameObject go)
        {
            if (go.GetComponent<GUIElement>() is GUIElement e) { Rect r = e.GetScreenRect(); MoveMouse(r.x + r.width / 2, r.y + r.height / 2); return e.Shown; }
            Vector3 centre = go.collider != null ? go.collider.bounds.center : go.renderer != null ? go.renderer.bounds.center : go.transform.position;
            if (Camera.main == null) return false;
            Vector3 s = Camera.main.WorldToScreenPoint(centre);
            MoveMouse(s.x, s.y);
            return s.z > 0;
        }

        /// <summary>Makes the object and its children a prefab: an asset, out of the scene (Find and the
        /// frame loop no longer see it); Instantiate puts an active copy in the scene.</summary>
        public static GameObject Prefab(GameObject g)
        {
            objects.Remove(g);
            scripts.RemoveAll(m => m.gameObject == g);
            foreach (Transform c in g.transform) Prefab(c.gameObject);
            return g;
        }

        // ---- GUI hooks for the GUI stand-in ----
        /// <summary>Records a drawn control on this frame's text screen.</summary>
        public static void Draw(string kind, string text) => drawing.Add(string.IsNullOrEmpty(text) ? kind : kind + ": " + text);
        /// <summary>True once, for the control whose text the host clicked.</summary>
        public static bool TakeClick(string text)
        {
            if (click == null || text == null || text != click) return false;
            click = null; ClickDone = true;
            return true;
        }
        /// <summary>Numbers a slider on the text screen and gives the host's value for it, if any.</summary>
        public static float Slider(string kind, float value)
        {
            int n = ++sliderCount;
            if (sliders.Remove(n, out float v)) value = v;
            Draw(kind + " #" + n, value.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture));
            return value;
        }
        public static string TakeTyped(string text) { if (typed == null) return text; string t = typed; typed = null; return t; }

        // ---- The frame loop ----
        public static void Run(float seconds) { int n = Mathf.CeilToInt(seconds / FrameTime); for (int i = 0; i < n && !QuitRequested; i++) Frame(); }

        public static void Frame()
        {
            Time.Advance();
            Input.BeginFrame();
            MouseEvents();
            foreach (var m in Live())
                if (!m.started) { m.started = true; if (Call(m, "Start") is IEnumerator e) StartCoroutine(m, e, null); }
            foreach (var m in Live()) if (m.started) Call(m, "Update");
            RunCoroutines();
            RunInvokes();
            foreach (var m in Live()) if (m.started) Call(m, "LateUpdate");
            drawing = new List<string>(); sliderCount = 0;
            foreach (var m in Live()) if (m.started) { GUI.BeginOnGUI(); Call(m, "OnGUI"); }
            GUIElement.DrawAll();
            TextMesh.DrawAll();
            Screen = drawing;
            if (click != null && !ClickDone) { Debug.Log("(host) nothing to click named \"" + click + "\""); click = null; }
            EndFrame();
        }

        static List<MonoBehaviour> Live()
        {
            scripts.RemoveAll(m => m.destroyed);
            return scripts.Where(m => m.enabled && m.gameObject.active && m.awoken).ToList();
        }

        static void MouseEvents()
        {
            // A shown GUI element under the mouse takes the events before the colliders.
            GameObject hit = GUIElement.At(Input.mousePosition)?.gameObject;
            Camera cam = Camera.main;
            if (hit == null && cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit h, float.PositiveInfinity, Physics.DefaultRaycastLayers))
                hit = h.collider.gameObject;
            if (hit != mouseOver)
            {
                if (mouseOver) mouseOver.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
                if (hit) hit.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
                mouseOver = hit;
            }
            if (hit) hit.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
            if (Input.GetMouseButtonDown(0) && hit) { mousePressed = hit; hit.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver); }
            if (Input.GetMouseButton(0) && mousePressed) mousePressed.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
            if (Input.GetMouseButtonUp(0) && mousePressed)
            {
                mousePressed.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
                mousePressed = null;
            }
        }

        static void EndFrame()
        {
            foreach (var d in pendingDestroy.Where(d => d.at <= Time.time).ToList()) { pendingDestroy.Remove(d); d.obj.DestroyNow(); }
            if (pendingLevel != null)
            {
                string level = pendingLevel; pendingLevel = null;
                foreach (var g in objects.Where(g => g.transform.parent == null && !g.keep).ToList()) g.DestroyNow();
                coroutines.RemoveAll(c => c.owner.destroyed);
                Application.loadedLevelName = level;
                if (!Levels.Contains(level)) Levels.Add(level);
                Application.loadedLevel = Levels.IndexOf(level);
                Debug.Log("(host) level loaded: " + level);
                LevelBuilder?.Invoke(level);
                foreach (var m in scripts.Where(m => !m.destroyed && m.gameObject.active).ToList()) Message(m, "OnLevelWasLoaded", Application.loadedLevel);
            }
        }

        internal static void LoadLevel(string name) => pendingLevel = name;

        internal static void Quit()
        {
            if (QuitRequested) return;
            foreach (var m in scripts.Where(m => !m.destroyed).ToList()) Call(m, "OnApplicationQuit");
            QuitRequested = true;
            Debug.Log("(host) application quit");
        }

        // ---- Scripts ----
        internal static void Awake(MonoBehaviour m)
        {
            if (m.awoken) return;
            m.awoken = true;
            Call(m, "Awake");
        }

        static MethodInfo Method(System.Type type, string name, int args)
        {
            if (methodCache.TryGetValue((type, name + args), out var mi)) return mi;
            for (System.Type t = type; mi == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var all = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).ToList();
                mi = all.FirstOrDefault(x => x.GetParameters().Length == args) ?? all.FirstOrDefault();
            }
            return methodCache[(type, name + args)] = mi;
        }

        internal static object Call(Component c, string name)
        {
            var mi = Method(c.GetType(), name, 0);
            if (mi == null) return null;
            return Invoke(c, mi, null);
        }

        /// <summary>Calls a method by name with an optional argument.</summary>
        internal static object Invoke(MonoBehaviour m, string name, object value)
        {
            var mi = Method(m.GetType(), name, value == null ? 0 : 1);
            return mi == null ? null : Invoke(m, mi, value);
        }

        static object Invoke(Component c, MethodInfo mi, object value)
        {
            var ps = mi.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { Convert(value, ps[0].ParameterType) };
            try { return mi.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + c.GetType().Name + "." + mi.Name + "\n" + e.InnerException.StackTrace); return null; }
        }

        static object Convert(object v, System.Type t)
        {
            if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t.IsInstanceOfType(v)) return v;
            try { return System.Convert.ChangeType(v, t, System.Globalization.CultureInfo.InvariantCulture); }
            catch (InvalidCastException) { return t.IsValueType ? Activator.CreateInstance(t) : null; }
        }

        /// <summary>SendMessage to one script: true when it has the method.</summary>
        internal static bool Message(MonoBehaviour m, string name, object value)
        {
            var mi = Method(m.GetType(), name, value == null ? 0 : 1);
            if (mi == null) return false;
            if (Invoke(m, mi, value) is IEnumerator e) StartCoroutine(m, e, name);
            return true;
        }

        internal static System.Type FindType(string name) =>
            AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException) { return System.Type.EmptyTypes; } })
                .FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));

        // ---- Coroutines and invokes ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var c = new Coroutine { owner = owner, routine = routine, methodName = name };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            try
            {
                if (c.done || !c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e)
            {
                c.done = true;
                Debug.LogError(e.GetType().Name + ": " + e.Message + " in coroutine of " + c.owner.GetType().Name + "\n" + e.StackTrace);
                return;
            }
            c.waitFor = c.routine.Current;
            c.waitFrame = Time.frameCount;
            if (c.waitFor is WaitForSeconds w) c.waitUntil = Time.time + w.seconds;
        }

        static bool Ready(Coroutine c)
        {
            switch (c.waitFor)
            {
                case WaitForSeconds _: return Time.time >= c.waitUntil - 1e-4f;
                case WWW w: return w.isDone && Time.frameCount > c.waitFrame;
                case Coroutine other: return other.done;
                default: return Time.frameCount > c.waitFrame;
            }
        }

        static void RunCoroutines()
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.owner.destroyed || !c.owner.gameObject.active) c.done = true;
                if (!c.done && Ready(c)) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.Where(i => i.at <= Time.time + 1e-4f).ToList())
            {
                invokes.Remove(i);
                if (i.repeat >= 0) invokes.Add((i.owner, i.method, i.at + Math.Max(i.repeat, FrameTime), i.repeat));
                if (!i.owner.destroyed) Message(i.owner, i.method, null);
            }
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale = 1;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)watch.Elapsed.TotalSeconds;
        static readonly System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
        internal static void Reset() { time = deltaTime = 0; timeScale = 1; frameCount = 0; }
        /// <summary>
        /// Unlike Unity, where deltaTime is the measured length of the last frame, every frame here
        /// advances by exactly FrameTime scaled by timeScale, so time after n frames at scale 1 is
        /// n × 0.02 seconds.
        /// </summary>
        internal static void Advance() { frameCount++; deltaTime = Host.FrameTime * timeScale; time += deltaTime; }
    }

    public enum KeyCode { None, Space, Escape, Return, LeftArrow, RightArrow, UpArrow, DownArrow, A, D, F, S, W }

    public static class Input
    {
        internal static readonly List<(string kind, int button, string key, float x, float y)> queue = new List<(string, int, string, float, float)>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        static Vector3 mouse, lastMouse;
        public static Vector3 mousePosition => mouse;

        internal static void Reset() { queue.Clear(); axes.Clear(); held.Clear(); down.Clear(); up.Clear(); mouse = lastMouse = new Vector3(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2, 0); }

        /// <summary>Applies the host's queued events; a press and its release fall on different frames.</summary>
        internal static void BeginFrame()
        {
            down.Clear(); up.Clear(); lastMouse = mouse;
            var touched = new HashSet<string>();
            while (queue.Count > 0)
            {
                var e = queue[0];
                string id = e.kind == "move" ? "move" : e.key ?? "mouse" + e.button;
                if (!touched.Add(id)) break;
                queue.RemoveAt(0);
                if (e.kind == "move") mouse = new Vector3(e.x, e.y, 0);
                else if (e.kind == "down" || e.kind == "keydown") { held.Add(id); down.Add(id); }
                else { held.Remove(id); up.Add(id); }
            }
        }

        static string Name(KeyCode k) => k switch
        {
            KeyCode.LeftArrow => "left", KeyCode.RightArrow => "right", KeyCode.UpArrow => "up", KeyCode.DownArrow => "down",
            _ => k.ToString().ToLowerInvariant()
        };
        public static bool GetKeyDown(string key) => down.Contains(key.ToLowerInvariant());
        public static bool GetKeyDown(KeyCode key) => GetKeyDown(Name(key));
        public static bool GetKey(string key) => held.Contains(key.ToLowerInvariant());
        public static bool GetKey(KeyCode key) => GetKey(Name(key));
        public static bool GetKeyUp(string key) => up.Contains(key.ToLowerInvariant());
        public static bool GetKeyUp(KeyCode key) => GetKeyUp(Name(key));
        public static bool GetMouseButtonDown(int b) => down.Contains("mouse" + b);
        public static bool GetMouseButton(int b) => held.Contains("mouse" + b);
        public static bool GetMouseButtonUp(int b) => up.Contains("mouse" + b);
        public static bool anyKeyDown => down.Count > 0;
        public static bool anyKey => held.Count > 0;

        /// <summary>"Mouse X"/"Mouse Y" follow the mouse's move this frame; others are what the host set or the arrow keys.</summary>
        public static float GetAxis(string name)
        {
            if (axes.TryGetValue(name, out float v)) return v;
            switch (name)
            {
                case "Mouse X": return (mouse.x - lastMouse.x) * 0.1f;
                case "Mouse Y": return (mouse.y - lastMouse.y) * 0.1f;
                // Unlike Unity, where the default "Horizontal" and "Vertical" axes ease toward
                // their target over several frames, these jump straight to -1, 0 or 1 in the frame
                // the key state changes.
                case "Horizontal": return (GetKey("right") || GetKey("d") ? 1 : 0) - (GetKey("left") || GetKey("a") ? 1 : 0);
                case "Vertical": return (GetKey("up") || GetKey("w") ? 1 : 0) - (GetKey("down") || GetKey("s") ? 1 : 0);
                default: return 0;
            }
        }
    }

    public static class Application
    {
        public static string dataPath = "";
        /// <summary>
        /// This is fixed at false, unlike Unity, which gives true while the game runs inside the
        /// editor.
        /// </summary>
        public static bool isEditor => false;
        public static bool isWebPlayer => false;
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; } = "";
        internal static void Reset() { loadedLevel = 0; loadedLevelName = ""; }
        public static void LoadLevel(string name) => Host.LoadLevel(name);
        public static void LoadLevel(int index) => Host.LoadLevel(Host.Levels[index]);
        public static void Quit() => Host.Quit();
        /// <summary>
        /// This only writes the address to the log, unlike Unity, which opens it in the system's
        /// browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("(host) OpenURL " + url);
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() => width + " x " + height;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1024;
        public static int height { get; private set; } = 768;
        public static bool fullScreen;
        public static bool showCursor = true;
        public static bool lockCursor;
        /// <summary>The monitor's modes, smallest first; the host may set them.</summary>
        public static Resolution[] resolutions = Modes();
        /// <summary>Full screen: the mode set; windowed: the desktop's (the largest mode).</summary>
        public static Resolution currentResolution => fullScreen ? new Resolution { width = width, height = height, refreshRate = 60 } : resolutions[resolutions.Length - 1];
        static Resolution[] Modes() => new[] { (800, 600), (1024, 768), (1280, 1024), (1920, 1080) }.Select(m => new Resolution { width = m.Item1, height = m.Item2, refreshRate = 60 }).ToArray();
        internal static void Reset() { width = 1024; height = 768; fullScreen = false; showCursor = true; lockCursor = false; resolutions = Modes(); }
        public static void SetResolution(int w, int h, bool full)
        {
            // This only records the new size and mode, unlike Unity, which changes the real window
            // or display. Width and height here are not checked against the resolutions list.
            width = w; height = h; fullScreen = full;
            Debug.Log("(host) screen " + w + "x" + h + (full ? " full screen" : " windowed"));
        }
    }

    public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }

    public static class QualitySettings
    {
        public static QualityLevel currentLevel = QualityLevel.Good;
        public static int vSyncCount;
        public static void IncreaseLevel() { if (currentLevel < QualityLevel.Fantastic) currentLevel++; }
        public static void DecreaseLevel() { if (currentLevel > QualityLevel.Fastest) currentLevel--; }
    }

    /// <summary>Kept in a file the host names, written on each change, so they survive a restart.</summary>
    public static class PlayerPrefs
    {
        public static string FilePath;
        static Dictionary<string, string> values;
        internal static void Reset() => values = null;

        static Dictionary<string, string> Values()
        {
            if (values != null) return values;
            values = new Dictionary<string, string>();
            if (FilePath != null && File.Exists(FilePath))
                foreach (var line in File.ReadAllLines(FilePath))
                {
                    int tab = line.IndexOf('\t');
                    if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                }
            return values;
        }
        static void Set(string key, string v)
        {
            Values()[key] = v;
            if (FilePath != null) File.WriteAllLines(FilePath, values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
        }
        static readonly System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
        public static int GetInt(string key, int def = 0) => Values().TryGetValue(key, out var v) && int.TryParse(v, System.Globalization.NumberStyles.Integer, inv, out int i) ? i : def;
        public static float GetFloat(string key, float def = 0) => Values().TryGetValue(key, out var v) && float.TryParse(v, System.Globalization.NumberStyles.Float, inv, out float f) ? f : def;
        public static string GetString(string key, string def = "") => Values().TryGetValue(key, out var v) ? v : def;
        public static void SetInt(string key, int value) => Set(key, value.ToString(inv));
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", inv));
        public static void SetString(string key, string value) => Set(key, value);
        public static bool HasKey(string key) => Values().ContainsKey(key);
        public static void DeleteAll() { Values().Clear(); if (FilePath != null) File.WriteAllText(FilePath, ""); }
        /// <summary>
        /// The body is empty, unlike Unity, where Save writes pending changes to disk. Every Set
        /// and DeleteAll here already rewrites FilePath at once, so nothing is left to save.
        /// </summary>
        public static void Save() { }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            string s = message?.ToString() ?? "Null";
            Host.LogLines.Add(s);
            Host.Output?.Invoke(s);
        }
        /// <summary>
        /// This writes the same plain line as Log, unlike Unity, which records the message as a
        /// warning.
        /// </summary>
        public static void LogWarning(object message) => Log(message);
        /// <summary>
        /// Unity records the message as an error. Here it becomes an ordinary log line that starts
        /// with "ERROR: ".
        /// </summary>
        public static void LogError(object message) => Log("ERROR: " + message);
        /// <summary>
        /// These draw nothing, unlike Unity, which draws the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default) { }
    }

    /// <summary>Editor drawing: nothing to draw here.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawRay(Ray r) { }
    }

    public static class Resources
    {
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            Host.allObjects.RemoveAll(w => !w.TryGetTarget(out var o) || o.destroyed);
            return Host.allObjects.Select(w => w.TryGetTarget(out var o) ? o : null).Where(o => o != null && type.IsInstanceOfType(o)).ToArray();
        }
        /// <summary>
        /// This returns nothing and only runs a .NET garbage collection, unlike Unity, which starts
        /// unloading unreferenced assets and returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() => GC.Collect();
    }
}
