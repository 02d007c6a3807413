/*
 * Exercises room scripts on objects built in a bare host scene: facing and follow scripts, strass
 * lights, the mesh combiner, three movie players and the audio fade and crossfade. Scene makes an
 * unstarted museum and resets the host, so only the objects each test builds are live. Make places
 * a named object on the x axis with the listed components, and Media turns a path into a file URL
 * under the test medias folder.
 */
using System;
using System.IO;
using System.Linq;
using MuseumHost;
using UnityEngine;
using Xunit;

/// <summary>J22–J25: scripts no room names, each on its object in a short host scene.</summary>
public class RoomObjectTests
{
    static GameObject Make(string name, float x, params Type[] t) => World.Make(name, null, new Vector3(x, 0, 0), t);
    static string Media(string path) => "file://" + Path.Combine(TestMuseum.Root, "medias", path);

    static TestMuseum Scene()
    {
        // Not started, so no room loads; host output goes to the test log.
        var m = new TestMuseum(false);
        Host.Reset();
        Host.Output = m.Output.WriteLine;
        return m;
    }

    [Fact]
    public void FacingTurnsAboutYFollowerCopiesTheVisitorStrassLightsChange()
    {
        using var m = Scene();
        // The library flag is static and would carry over from another test, so it is cleared
        // here.
        MuseumController.MediathequeActive = false;
        var cam = World.Make("Main Camera", null, new Vector3(0, 5, -10), typeof(Camera));
        cam.tag = "MainCamera";
        var fpc = World.Make("FPC", World.Make("Visitor", Make("ToKeep", 0).transform).transform, new Vector3(3, 1, 2));
        fpc.transform.eulerAngles = new Vector3(0, 40, 0);
        var label = Make("Label", -10);
        World.Make("Text", label.transform, Vector3.zero, typeof(JS_LookAtCameraYOnly));
        var focus = Make("Focus", 5);
        // The focus object is inactive while its script is added, so the ground can be assigned
        // before it becomes active.
        focus.active = false;
        focus.AddComponent<ObjectFocusScript>().U_Ground = Make("Ground", 0, typeof(MeshRenderer));
        focus.active = true;
        var follower = Make("Follower", 0, typeof(RotateRelative));
        var light = Make("Strass", 0, typeof(LensFlare), typeof(StrassDistanceLight)).GetComponent<StrassDistanceLight>();
        light.lf = light.GetComponent<LensFlare>();
        light.tr = Make("Eye", 4).transform;
        var strass = Make("Strasses", 0);
        for (int i = 0; i < 3; i++) World.Make("s" + i, strass.transform, Vector3.zero, typeof(LensFlare));
        strass.AddComponent<StrassFlashLight>();
        Host.Run(0.2f);

        // Billboard, label and focus must each face the camera in the horizontal plane: the dot of
        // forward with the flattened direction to the camera exceeds 0.9999.
        foreach (var t in new[] { Make("Billboard", 10, typeof(Billboard)).transform, label.transform, focus.transform })
        {
            Host.Frame();
            var to = cam.transform.position - t.position;
            to.y = 0;
            Assert.True(Vector3.Dot(t.forward, to.normalized) > 0.9999f, t.name);
        }
        Assert.True(follower.transform.position == fpc.transform.position && follower.transform.forward == fpc.transform.forward);
        // With the eye 4 units from the strass, its flare brightness is 0.25.
        Assert.Equal(0.25f, light.lf.brightness, 4);
        // After 0.2 s at least one child flare has left brightness 1.
        Assert.Contains(strass.GetComponentsInChildren(typeof(LensFlare)), f => ((LensFlare)f).brightness != 1);
    }

    [Fact]
    public void MeshCombinatorMergesTheChildrenIntoItsMeshAndCollider()
    {
        using var m = Scene();
        var root = Make("Combined", 5, typeof(MeshCollider)); // off the origin: the mesh is in its own space
        var parts = new[] { 5, 7 }.Select(x => World.Make("part", root.transform, new Vector3(x, 0, 0), typeof(MeshFilter))).ToArray();
        foreach (var p in parts)
            p.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.up, Vector3.right }, triangles = new[] { 0, 1, 2 } };
        root.AddComponent<MeshCombinator>();
        Host.Frame();
        var mesh = root.GetComponent<MeshFilter>().mesh;
        // Two triangles of three vertices merge: index 5 is the second part's last vertex, shifted
        // by 3, and that vertex lies at 7 + 1 - 5 = 3 in the root's space.
        Assert.True(mesh.triangles[5] == 5 && mesh.vertices[5] == new Vector3(3, 0, 0));
        Assert.Same(mesh, ((MeshCollider)root.collider).sharedMesh);
        // The collider shares the merged mesh, and the children are turned off while the root
        // stays active.
        Assert.True(root.active && !parts[0].active && !parts[1].active);
    }

    [Fact]
    public void MoviesPlayOnARendererOnAGuiTextureAndThroughTheNativePlugIn()
    {
        using var m = Scene();
        // The movie texture comes from a file URL and is shown on a renderer.
        var movie = new WWW(Media("videos/sample.ogv")).movie;
        Make("Screen", 0, typeof(MeshRenderer)).renderer.material.mainTexture = movie;
        GameObject.Find("Screen").AddComponent<MoviePlayer>();
        m.Run("wait 0.1");
        Assert.True(movie.isPlaying);
        // Space pauses the movie and a second space plays it again.
        m.Run("key space");
        Assert.False(movie.isPlaying);
        m.Run("key space");
        Assert.True(movie.isPlaying);

        var gui = Make("GuiMovie", 0);
        gui.AddComponent<GUI_movie>().url = Media("videos/sample.ogv");
        m.Run("wait 0.1");
        Assert.Contains("GUITexture: sample", Host.Screen);
        // The GUI texture is centred: its inset reaches half of 1024x768 to each side.
        Assert.Equal(new Rect(-512, -384, 1024, 768), gui.guiTexture.pixelInset);

        // The plug-in: a missing file fails; a movie ends after its length (1 s) and loops.
        var player = Make("QT", 0, typeof(MeshRenderer), typeof(TexturePlayback)).GetComponent<TexturePlayback>();
        // A path that does not exist makes the plug-in report error 1.
        player.myMovie = "/none.ogv";
        player.PlayAtStart = player.PlayLoop = true;
        Assert.Contains("Error 1 from SetMovie()", m.Run("wait 0.1"));
        player.myMovie = new Uri(Media("videos/sample.ogv")).LocalPath;
        player.SendMessage("mPlay");
        // Polling frames with a 3 s cap, the first loop of the 1 s movie starts 0.95 to 1.5 s
        // later.
        var t0 = DateTime.Now;
        while (!m.Log.Contains("Starting loop nr: 1") && (DateTime.Now - t0).TotalSeconds < 3) { System.Threading.Thread.Sleep(10); Host.Frame(); }
        Assert.InRange((DateTime.Now - t0).TotalSeconds, 0.95, 1.5);
        Assert.Contains("Exiting, disposed QT stuff", m.Run("quit"));
    }

    [Fact]
    public void AudioFadesOutAfterSixSecondsStopsWhenDisabledAndAmbianceButtonsCrossfade()
    {
        using var m = Scene();
        var sound = Make("Sound", 0, typeof(AudioSource)).audio;
        sound.clip = new WWW(Media("audios/hall.ogg")).audioClip;
        sound.loop = true;
        sound.Play();
        var fade = sound.gameObject.AddComponent<audioFadeOut>();
        // The volume stays full for the first six seconds.
        m.Run("wait 5.9");
        Assert.Equal(1, sound.volume);
        m.Run("wait 1.1");
        // One second into the fade the volume lies strictly between silent and full.
        float v = sound.volume;
        Assert.InRange(v, 0.01f, 0.99f);
        // Disabling the fade stops the sound and leaves its volume where it was.
        fade.enabled = false;
        m.Run("wait 2");
        Assert.True(!sound.isPlaying && sound.volume == v);

        var channels = new[] { Make("Channel1", 0, typeof(AudioSource)), Make("Channel2", 0, typeof(AudioSource)) };
        var manager = Make("Audio", 0).AddComponent<_AudioManagerToKill>();
        manager.AudioChannels = channels;
        manager.Ambiances = new[] { "hall", "themes", "very" }.Select(n => new WWW(Media("audios/" + n + ".ogg")).audioClip).ToArray();
        // The second channel starts silent, so the first crossfade begins from zero.
        channels[1].audio.volume = 0;
        // The two buttons play on alternate channels; 4.3 s lets each crossfade end with channel 1
        // at 0 and channel 2 at 1.
        Assert.Contains("Channel1 plays hall", m.Run("click Ambiance 1", "wait 4.3"));
        Assert.Contains("Channel2 plays very", m.Run("click Ambiance 3", "wait 4.3"));
        Assert.True(channels[0].audio.volume == 0 && channels[1].audio.volume == 1);
    }
}
