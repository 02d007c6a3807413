// The host's part of the start: sets the data folders, starts the server, builds the scene
// objects the scripts find by name (as the scene files would), with the inspector values their
// scripts read, and runs frames.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using UnityEngine;
using Object = UnityEngine.Object;

namespace MuseumHost
{
    public sealed class World : IDisposable
    {
        /// <summary>
        /// Layer numbers. OneClickAndGo is given bit masks built from them (1 &lt;&lt; layer), so
        /// ground layer 8 becomes mask 256.
        /// </summary>
        public const int GroundLayer = 8, ZoomableLayer = 9, OcclusionLayer = 10;

        public sealed class Options
        {
            /// <summary>
            /// The defaults resolve against the current directory; the state folder defaults to a
            /// "museum" folder in the temp path.
            /// </summary>
            public string DataPath = Path.GetFullPath("Museum_Data");
            public string Medias = Path.GetFullPath("medias");
            public string State = Path.Combine(Path.GetTempPath(), "museum");

            public static Options FromArgs(string[] args)
            {
                var o = new Options();
                // Reads arguments in pairs and stops before an odd trailing one. An unknown flag
                // is skipped together with its value, so "--data d --x y --state s" sets only
                // DataPath and State.
                for (int i = 0; i + 1 < args.Length; i += 2)
                    switch (args[i])
                    {
                        case "--data": o.DataPath = Path.GetFullPath(args[i + 1]); break;
                        case "--medias": o.Medias = Path.GetFullPath(args[i + 1]); break;
                        case "--state": o.State = Path.GetFullPath(args[i + 1]); break;
                    }
                return o;
            }
        }

        readonly MuseumServer.LibraryServer server;
        public readonly Options Settings;
        /// <summary>Every room the config names (tags with a url and a sound).</summary>
        public readonly string[] RoomNames;

        World(Options o)
        {
            Settings = o;
            // Host and script statics are reset before anything else, so a new World does not see
            // state left by an earlier one.
            Host.Reset();
            ResetScripts();
            Application.dataPath = o.DataPath;
            // The state folder must exist before PlayerPrefs and the cache are pointed inside it.
            Directory.CreateDirectory(o.State);
            PlayerPrefs.FilePath = Path.Combine(o.State, "PlayerPrefs.txt");
            Caching.FolderPath = Path.Combine(o.State, "Cache");
            // Intro and Mediatheque always come first; the config's rooms are appended after them.
            RoomNames = new[] { "Intro", "Mediatheque" };
            int port = 8642;
            string config = Path.Combine(o.DataPath, "XML", "config.xml");
            // What the config cannot give (unreadable, or a url without a port) keeps these defaults;
            // what the scripts make of that config is theirs.
            if (File.Exists(config))
                try
                {
                    var xml = new XmlDocument();
                    xml.Load(config);
                    // Takes the url attribute of the first mediasfolder element. Each ?. yields
                    // null when the element or attribute is missing, and TryCreate then fails, so
                    // the port stays as it is.
                    var medias = xml.GetElementsByTagName("mediasfolder").Item(0)?.Attributes["url"]?.Value;
                    if (Uri.TryCreate(medias, UriKind.Absolute, out var uri) && !uri.IsDefaultPort) port = uri.Port;
                    // The tag name of every element that has both a url and a sound attribute is
                    // appended, in document order.
                    RoomNames = RoomNames.Concat(xml.SelectNodes("//*[@url and @sound]").Cast<XmlElement>().Select(e => e.Name)).ToArray();
                }
                catch (XmlException e) { Debug.Log("(host) config not read, port " + port + ": " + e.Message); }
            // The server serves the medias folder on the chosen port; Dispose stops it.
            server = new MuseumServer.LibraryServer(o.Medias, port);
            // Host calls BuildLevel each time the scripts load a level.
            Host.LevelBuilder = BuildLevel;
        }

        /// <summary>Starts the scripts' shared (static) state afresh, as a new process would: every static
        /// field back to its default, then the type initializer called directly (the runtime runs it once only).</summary>
        public static void ResetScripts()
        {
            // Walks every type in the scripts' assembly and skips open generic types, whose static
            // fields cannot be set.
            foreach (var t in typeof(MuseumController).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                // Skips constants and readonly fields. A value-type field gets a default instance,
                // and a reference field gets null.
                foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsLiteral && !f.IsInitOnly))
                    f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                // Wraps the static constructor's function pointer in an Action and invokes it, so
                // the field initializers run again on the values cleared above.
                if (t.TypeInitializer != null) ((Action)Activator.CreateInstance(typeof(Action), null, t.TypeInitializer.MethodHandle.GetFunctionPointer()))();
            }
        }

        public static World Start(Options o)
        {
            var w = new World(o);
            // The persistent objects exist before the caller runs the first frame.
            w.BuildPersistent();
            return w;
        }

        /// <summary>
        /// Stops early once a script has requested quit.
        /// </summary>
        public void Frames(int n) { for (int i = 0; i < n && !Host.QuitRequested; i++) Host.Frame(); }

        public void Dispose() => server.Dispose();

        // ---- Building blocks ----
        public static GameObject Make(string name, Transform parent = null, Vector3 position = default, params Type[] components)
        {
            // The parent is set before the position, so the position given is a world position,
            // not one relative to the parent.
            var g = new GameObject(name);
            if (parent != null) g.transform.parent = parent;
            g.transform.position = position;
            // Every added component passes through Fill, so its unset GUI fields get placeholders.
            foreach (var t in components) Fill(g.AddComponent(t));
            return g;
        }

        public static Texture2D Blank(string name, int w = 8, int h = 8)
        {
            var t = new Texture2D(w, h) { name = name };
            t.SetPixels(Enumerable.Repeat(Color.white, w * h).ToArray());
            t.Apply();
            return t;
        }

        static GUISkin Skin(string name) => new GUISkin
        {
            name = name,
            customStyles = new[] { "Panel", "CloseButton", "Title", "Copyright", "Information", "TextLoader" }.Select(n => new GUIStyle { name = n }).ToArray()
        };

        /// <summary>Gives the unset styles, skins and textures a script shows their placeholders,
        /// as the scene file's inspector values would.</summary>
        public static Component Fill(Component c)
        {
            foreach (var f in c.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
            {
                object v = f.GetValue(c);
                // Keeps any field that already holds a value. A UnityEngine.Object that tests
                // false counts as unset and is replaced like a null.
                if (v != null && !(v is Object o && !o)) continue;
                // Each placeholder is named after its field; a Texture2D[] field gets 8 blank
                // textures.
                if (f.FieldType == typeof(GUIStyle)) f.SetValue(c, new GUIStyle { name = f.Name });
                else if (f.FieldType == typeof(GUISkin)) f.SetValue(c, Skin(f.Name));
                else if (f.FieldType == typeof(Texture2D) || f.FieldType == typeof(Texture)) f.SetValue(c, Blank(f.Name));
                else if (f.FieldType == typeof(Texture2D[])) f.SetValue(c, Textures(f.Name, 8));
            }
            return c;
        }

        static Texture2D[] Textures(string name, int n) => Enumerable.Range(0, n).Select(i => Blank(name + i)).ToArray();

        /// <summary>The objects that live across levels: ToKeep and GUI_VIEWER.</summary>
        void BuildPersistent()
        {
            // DontDestroyOnLoad sits on the root, and the visitor, audio channels, fader and texts
            // are its children.
            var toKeep = Make("ToKeep", null, Vector3.zero, typeof(DontDestroyOnLoad));
            var visitor = Make("Visitor", toKeep.transform, new Vector3(0, 3.064758f, 0));
            var fpc = Make("FPC", visitor.transform, new Vector3(0, 2.064758f, 0));
            var camera = Make("Main Camera", fpc.transform, new Vector3(0, 2.964758f, 0), typeof(Camera));
            camera.tag = "MainCamera";
            // The horizontal look turns the FPC and the vertical look turns the camera. Both start
            // disabled.
            var lookX = (JS_MouseLook_WhenMouseDown)Fill(fpc.AddComponent(typeof(JS_MouseLook_WhenMouseDown)));
            lookX.axes = RotationAxes.MouseX; lookX.enabled = false;
            var lookY = (JS_MouseLook_WhenMouseDown)Fill(camera.AddComponent(typeof(JS_MouseLook_WhenMouseDown)));
            lookY.axes = RotationAxes.MouseY; lookY.enabled = false;
            var channels = new[] { Make("AudioChannel1", toKeep.transform, Vector3.zero, typeof(AudioSource)), Make("AudioChannel2", toKeep.transform, Vector3.zero, typeof(AudioSource)) };
            // Both audio channels loop.
            foreach (var c in channels) c.audio.loop = true;
            var fader = Make("FadeInOut", toKeep.transform, Vector3.zero, typeof(GUITexture));
            fader.guiTexture.texture = Blank("FadeInOut");
            // Starts as a black full-screen texture.
            fader.guiTexture.color = Color.black;
            var title = Make("MeldevexTitle", toKeep.transform, Vector3.zero, typeof(GUITexture));
            title.guiTexture.texture = Blank("MeldevexTitle");
            // Shown by MuseumController.Start when the config's release is another; a click opens the update page.
            var newVersion = Make("GetNewVersionText", toKeep.transform, new Vector3(0.05f, 0.1f, 1), typeof(GUIText), typeof(GetNewVersion));
            newVersion.guiText.text = "A new version is available";
            // Stays inactive until MuseumController.Start shows it.
            newVersion.active = false;
            // Parked far below and far off in z.
            var arrow = Make("Arrow", toKeep.transform, new Vector3(0, -100, 1000), typeof(MeshFilter), typeof(MeshRenderer));

            // Fields are assigned before Fill, so Fill only covers the styles and textures still
            // unset.
            var main = (MuseumController)visitor.AddComponent(typeof(MuseumController));
            main.MouseLookX_Gameobject = fpc;
            main.MouseLookY_Gameobject = camera;
            main.LoaderTexture = Textures("Loader", 8);
            main.AudioChannels = channels;
            main.faderInOut = fader;
            main.TransparentColor = new Color(0, 0, 0, 0);
            main.BlackColor = new Color(0, 0, 0, 1);
            main.GetNewVersionTEXT = newVersion;
            Fill(main);
            var walk = (OneClickAndGo)visitor.AddComponent(typeof(OneClickAndGo));
            walk.FPC = fpc;
            walk.MetersBySeconds = 1;
            // The walk gets layer masks, not layer numbers.
            walk.ZoomableLayer = 1 << ZoomableLayer;
            walk.OcclusionLayer = 1 << OcclusionLayer;
            walk.PlaceOnGroundLayer = 1 << GroundLayer;
            walk.MyArrow = arrow;
            walk.StandardCamera = camera.camera;
            walk.CursorWidth = walk.CursorHeight = 32;
            walk.icons = Textures("icon", 20);
            walk.GUIDestinationDebuger = Make("GUIDestinationDebuger", toKeep.transform, Vector3.zero, typeof(GUIText));
            walk.GUIDestinationDebuger.active = false;
            Fill(walk);
            Fill(visitor.AddComponent(typeof(PlaceVisitor)));

            // SlideScript finds this object by the name GUI_VIEWER to send it DisplayBio and
            // RequestMediaData.
            var viewer = Make("GUI_VIEWER", toKeep.transform, Vector3.zero, typeof(MediaGUI), typeof(Biographies), typeof(Credits));
            ((Biographies)viewer.GetComponent(typeof(Biographies))).LoaderTexture = Textures("BioLoader", 8);
        }

        /// <summary>What a level's scene file holds, built when the scripts load that level.</summary>
        void BuildLevel(string level)
        {
            // Every level gets these objects before the level-specific builders run.
            Make("DownStairsPosition", null, new Vector3(0, -6, -10));
            Floor(level + "_Floor", Vector3.zero, new Vector3(60, 0.2f, 60));
            var positions = Make("visitor_positions");
            // The map also names arrivals from the Hall's second and third doors.
            foreach (var room in RoomNames.Concat(new[] { "Hall2", "Hall3" }))
            {
                Make("PositionFrom_" + room, null, new Vector3(0, 3.064758f, -5));
                // Each arrival point is made twice, once at the root and once under
                // visitor_positions, so a lookup by plain name or by path under visitor_positions
                // finds one.
                Make("PositionFrom_" + room, positions.transform, new Vector3(0, 3.064758f, -5));
            }
            // All three builders run for every level; each adds nothing for levels it does not
            // know.
            Library.Build(this, level);
            Rooms.Build(this, level);
            RoomScripts.Build(this, level);
        }

        /// <summary>An object with a box collider of that size.</summary>
        public static GameObject Box(string name, Vector3 centre, Vector3 size)
        {
            var g = Make(name, null, centre, typeof(BoxCollider));
            ((BoxCollider)g.collider).size = size;
            return g;
        }

        /// <summary>A floor on the ground layer: a box the walk's rays land on.</summary>
        public static GameObject Floor(string name, Vector3 centre, Vector3 size)
        {
            var g = Box(name, centre, size);
            // On GroundLayer, so the walk's PlaceOnGroundLayer mask (1 << 8) includes this box.
            g.layer = GroundLayer;
            return g;
        }
    }
}
