// The host's part: the scripted objects the rooms' scene files hold, with the inspector values
// their scripts read. Each object is found first (Rooms.cs may have built it bare), else made.
using System;
using System.Linq;
using UnityEngine;

namespace MuseumHost
{
    public static class RoomScripts
    {
        public static void Build(World world, string level)
        {
            switch (level)
            {
                case "Very":
                    for (int i = 1; i <= 11; i++)
                    {
                        // Inside the walls (x ±20).
                        var zone = Get("ZONE " + i, new Vector3(3.5f * i - 21, 2, 5), typeof(Distance_detection));
                        var d = zone.GetComponent<Distance_detection>();
                        d.BundleToLoad = "VeryZone" + i;
                        d.DistanceOfLoading = 3;
                        // The low-detail stand-ins the zone bundle replaces.
                        Get("ZONE " + i + "/Zone" + i + "_Mannequin", zone.transform.position - Vector3.right);
                        Get("ZONE " + i + "/Zone" + i + "_Panel", zone.transform.position + Vector3.right);
                    }
                    for (int i = 1; i <= 2; i++)
                        // Off until the visitor comes near.
                        Get("MIRROR " + i, new Vector3(i == 1 ? -25 : 25, 2, 12), typeof(MeshRenderer), typeof(MattMirrorReflection),
                            typeof(Distance_for_MIRRORS)).GetComponent<MattMirrorReflection>().enabled = false;
                    break;
                case "VG_GG":
                    Video("VideoRemoters/video1_trigger", new Vector3(-10, 2, 5), typeof(VideoAudioTrigger), "masterclass.ogv");
                    Video("VideoRemoters/video2_trigger", new Vector3(10, 2, 5), typeof(VideoAudioTrigger), "interview.ogv");
                    break;
                case "Friends":
                    for (int i = 0; i < 4; i++)
                    {
                        string v = "VignetteCelebrites" + (char)('A' + i);
                        var screen = Video(v + "/videoTrigger", new Vector3(10 * i - 15, 2, 10), typeof(VideoTrigger), "friends_" + (char)('a' + i) + ".ogv");
                        Button(v + "/glideButton", new Vector3(10 * i - 13, 0.5f, 7), new Vector3(1, 0.2f, 1), typeof(FriendsVisitorConstrains))
                            .GetComponent<FriendsVisitorConstrains>().ObjectToLook = screen;
                    }
                    break;
                case "Events":
                    var events = Screen("VideoScreen", new Vector3(0, 3, 15), typeof(VideoScreen_EventsRoom));
                    events.GetComponent<VideoScreen_EventsRoom>().Urls =
                        Enumerable.Range(1, 12).Select(n => "event" + n.ToString("00") + ".ogv").ToArray();
                    // The strip of the 12 videos' thumbnails: a click picks the one under the mouse.
                    var strip = Button("VideoThumbnails", new Vector3(0, 1.5f, 12), new Vector3(6, 1, 0.1f), typeof(MeshRenderer), typeof(TextureScroller));
                    strip.GetComponent<TextureScroller>().VideoScreen = events;
                    strip.renderer.material.mainTexture = World.Blank("EventsThumbnails", 96, 8);
                    break;
                case "Company":
                    var maison = Screen("Video/VideoScreen", new Vector3(0, 3, 15), typeof(VideoMaisonMeldevex));
                    maison.GetComponent<VideoMaisonMeldevex>().Url = "maison.ogv";
                    maison.renderer.material.mainTexture = World.Blank("MaisonPoster");
                    Button("Video/btnPlay", new Vector3(0, 1.5f, 12), new Vector3(1, 0.5f, 0.1f), typeof(MeshRenderer), typeof(VideoMaisonV_btnPLAY));
                    break;
            }
        }

        /// <summary>The object at that path (parents made as needed), with the scripts it lacks.</summary>
        static GameObject Get(string path, Vector3 position, params Type[] scripts)
        {
            var g = GameObject.Find(path);
            if (g == null)
            {
                int slash = path.LastIndexOf('/');
                var parent = slash < 0 ? null : Get(path.Substring(0, slash), Vector3.zero).transform;
                g = World.Make(path.Substring(slash + 1), parent, position);
            }
            foreach (var t in scripts)
                if (g.GetComponent(t) == null) World.Fill(g.AddComponent(t));
            return g;
        }

        /// <summary>A clickable object: the walk sends DoButton to a collider tagged Button.</summary>
        static GameObject Button(string path, Vector3 position, Vector3 size, params Type[] scripts)
        {
            bool made = GameObject.Find(path) == null;
            var g = Get(path, position, scripts);
            if (made) g.transform.localScale = size;
            Get(path, position, typeof(BoxCollider));
            g.tag = "Button";
            return g;
        }

        /// <summary>A video screen: shown, clickable once its video plays, with its sound.</summary>
        static GameObject Screen(string path, Vector3 position, params Type[] scripts)
        {
            var g = Button(path, position, new Vector3(4, 2.25f, 0.1f), typeof(MeshRenderer), typeof(AudioSource));
            g.collider.enabled = false;
            return Get(path, position, scripts);
        }

        /// <summary>A video trigger and, behind it, the screen its video plays on (full screen on a click).</summary>
        static GameObject Video(string path, Vector3 position, Type trigger, string url)
        {
            var g = Get(path, position, trigger);
            var screen = Screen(path + "/Screen", position + new Vector3(0, 1, 3), typeof(SwithToVideoFS));
            var c = g.GetComponent(trigger);
            trigger.GetField("VideoUrl").SetValue(c, url);
            trigger.GetField("DistanceOfLoading").SetValue(c, 4f);
            trigger.GetField("VideoFaceSupport").SetValue(c, screen);
            return screen;
        }
    }
}
