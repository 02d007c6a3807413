/*
 * Drives whole rooms of a running museum through TestMuseum. Each test builds a fresh museum,
 * closes the panel that a first run opens, and loads a room by sending StartDownload to the
 * visitor. Walking is faked by shifting the visitor so the main camera lands at a chosen distance
 * in front of a target. A walk then runs frames and returns only the log printed since. Fail
 * points the static media folder at a missing subfolder, so every fetch fails, and puts it back
 * before returning.
 */
using UnityEngine;
using Xunit;

/// <summary>J16–J21: the scripts each room holds, reached by StartDownload as the map sends it;
/// walking is a move of the visitor.</summary>
public class RoomTests
{
    /// <summary>
    /// GameObject.Find gives null for an absent or destroyed object, and the load and unload
    /// asserts rely on that.
    /// </summary>
    static GameObject F(string path) => GameObject.Find(path);
    static GameObject Visitor => F("ToKeep/Visitor");
    /// <summary>
    /// Both commands go in one Run call, so the returned text is everything the press and the
    /// release printed.
    /// </summary>
    static string Click(TestMuseum m, string path) => m.Run("press " + path, "release " + path);
    static MovieTexture Movie(string screen) => (MovieTexture)F(screen).renderer.material.mainTexture;

    static TestMuseum Enter(string room)
    {
        var m = new TestMuseum();
        // Waits for start-up to reach the Hall, then closes the settings panel, which a fresh
        // state folder opens.
        m.Run("wait 20", "click _close_");
        Go(m, room);
        return m;
    }

    static void Go(TestMuseum m, string room)
    {
        Visitor.SendMessage("StartDownload", new string[] { room, null });
        // Gives the room time to download and load before any assert looks for its objects.
        m.Run("wait 8");
    }

    /// <summary>Puts the camera d before (-z) the object, runs 5 frames; returns the log.</summary>
    static string Walk(TestMuseum m, string path, float d)
    {
        int from = m.Log.Length;
        // The shift is the target point minus the camera's position, so the camera ends at the
        // target minus d on z, whatever its offset inside the visitor. For example, a target at
        // (0,0,10), d = 3 and the camera at (1,2,0) move the visitor by (-1,-2,7), leaving the
        // camera at (0,0,7).
        Visitor.transform.position += F(path).transform.position - new Vector3(0, 0, d) - Camera.main.transform.position;
        Host.Run(0.1f);
        return m.Log.Substring(from);
    }

    /// <summary>Near with a wrong media folder (the fetch fails), then away; returns the log.</summary>
    static string Fail(TestMuseum m, string path)
    {
        string folder = MuseumController.mediasfolder;
        // Every media URL built from the folder now points into a subfolder that is not served.
        MuseumController.mediasfolder += "none/";
        // Distance 0 triggers the fetch and distance 5 leaves the zone; both logs are joined.
        string log = Walk(m, path, 0) + Walk(m, path, 5);
        MuseumController.mediasfolder = folder;
        return log;
    }

    [Fact]
    public void VeryZonesLoadNearUnloadFarRetryAndMirrorsFollow()
    {
        using var m = Enter("Very");
        var mirror = (Behaviour)F("MIRROR 1").GetComponent("MattMirrorReflection");
        Assert.False(mirror.enabled);
        // 2.9 is inside the zone's load distance and 3.1 is outside, so the limit lies between
        // them.
        Walk(m, "ZONE 3", 2.9f);
        Assert.True(F("VeryZone3") && !F("ZONE 3/Zone3_Panel") && mirror.enabled);
        Walk(m, "ZONE 3", 3.1f);
        Assert.Null(F("VeryZone3"));
        Walk(m, "ZONE 11", 5);
        Assert.False(mirror.enabled);

        // Three or more pieces mean at least two failure lines, one per attempt made during the
        // failing walk.
        Assert.True(Fail(m, "ZONE 5").Split("BUNDLE download failed").Length > 2);
        // With the folder restored, coming near again loads the zone that failed before.
        Walk(m, "ZONE 5", 0);
        // As leaving sends it (the visitor away): the loaded zone unloads and drops its script.
        Visitor.transform.position += new Vector3(0, 0, -20);
        var loaded = F("ZONE 5").GetComponent<Distance_detection>();
        var idle = F("ZONE 1").GetComponent<Distance_detection>();
        Assert.NotNull(F("VeryZone5"));
        // Both zones get the message, but only the zone with a loaded bundle drops its script and
        // its loaded object.
        loaded.SendMessage("UnloadBundle", true);
        idle.SendMessage("UnloadBundle", true);
        Host.Run(0.1f);
        // A destroyed component compares equal to null through Unity's overloaded ==, which is how
        // the dropped script is detected.
        Assert.True(loaded == null && idle != null && F("VeryZone5") == null);
        Go(m, "Hall");
        // Going back to the Hall sets the far clip plane to 100 again.
        Assert.Equal(100, Camera.main.farClipPlane);
    }

    [Fact]
    public void VgGgVideosPlayNearPauseFarByQualityAndAreFreed()
    {
        using var m = Enter("VG_GG");
        const string v1 = "VideoRemoters/video1_trigger";
        // A failed attempt comes first, so the next walk shows that the video still loads
        // afterwards.
        Fail(m, v1);
        string log = Walk(m, v1, 3.9f), folder = MuseumController.mediasfolder;
        Assert.Contains("WWW " + folder + "videos/masterclass.ogv: ", log);
        Assert.Contains("Screen plays masterclass", log);
        // Starting playback fades the second audio channel over 2.1 s; at 4.1 the video pauses and
        // the fade takes 4.2 s.
        Assert.Contains("AudioChannel2 for 2.1 s", log);
        var movie = Movie(v1 + "/Screen");
        Assert.True(movie.isPlaying);
        Assert.Contains("AudioChannel2 for 4.2 s", Walk(m, v1, 4.1f));
        Assert.False(movie.isPlaying);
        m.Run("wait 4.3");
        // After the 4.2 s fade has run out, the channel sits at 0.4, compared to three decimals.
        Assert.Equal(0.4f, F("ToKeep/AudioChannel2").audio.volume, 3);

        // Full screen on a click; the card's pause holds while the panel is open; escape leaves.
        Walk(m, v1, 0);
        Click(m, v1 + "/Screen");
        Assert.Contains("Texture: masterclass", Host.Screen);
        F(v1).SendMessage("PauseVideoInScene");
        m.Run("wait 0.5");
        Assert.False(movie.isPlaying);
        m.Run("key escape");
        Assert.DoesNotContain("Texture: masterclass", Host.Screen);

        // Space opens the settings panel, where high quality is chosen, so the next video comes
        // from videos_hq.
        m.Run("key space", "click High Quality Videos (*)", "click _close_");
        Assert.Contains("WWW " + folder + "videos_hq/interview.ogv: ", Walk(m, "VideoRemoters/video2_trigger", 0));
        Go(m, "Hall");
        // Leaving the room destroys the movie texture.
        Assert.True(movie == null);
    }

    [Fact]
    public void CompanyPlayButtonFullScreenAndEndOfMovie()
    {
        using var m = Enter("Company");
        var screen = F("Video/VideoScreen");
        var button = F("Video/btnPlay");
        string log = Click(m, "Video/btnPlay") + Click(m, "Video/VideoScreen");
        Assert.Contains("videos/maison.ogv: ", log);
        // While the movie plays the play button cannot be clicked; when it ends, the poster comes
        // back and the colliders swap back.
        Assert.False(button.collider.enabled);
        Assert.Contains("Texture: maison", Host.Screen);
        m.Run("click FullscreenStyle", "wait 0.1");
        Assert.DoesNotContain("Texture: maison", Host.Screen);
        // The movie ends within this second, which starts a 4.2 s audio fade.
        Assert.Contains("AudioChannel2 for 4.2 s", m.Run("wait 1"));
        Assert.Equal("MaisonPoster", screen.renderer.material.mainTexture.name);
        Assert.True(button.collider.enabled && !screen.collider.enabled);

        // J25: the library's fade-out stops the room's sound.
        Visitor.SendMessage("MediathequeAudioFadeOUT");
        // 4.5 s covers the library's fade before the channel is checked.
        m.Run("wait 4.5");
        Assert.False(F("ToKeep/AudioChannel2").audio.isPlaying);
    }

    [Fact]
    public void EventsStripScrollsAndPicksThumbnailOneToTwelve()
    {
        using var m = Enter("Events");
        var strip = F("VideoThumbnails");
        float c = strip.renderer.material.mainTextureOffset.x;
        m.Run("wait 1");
        Assert.True(strip.renderer.material.mainTextureOffset.x > c);
        // Scrolling stops, so the offset read next stays valid while the clicks are aimed.
        strip.GetComponent<TextureScroller>().ScrollSpeedX = 0;
        m.Run("wait 0.1");
        c = strip.renderer.material.mainTextureOffset.x;
        foreach (var (slot, file) in new[] { (11.5f, "event12"), (0.5f, "event01") })
        {
            // Slot centres sit at slot/12 of the texture. Subtracting the offset and taking a
            // double modulo maps them into [0,1), because C# % keeps the sign. For slot 0.5 with c
            // = 0.2: 0.0417 - 0.2 = -0.158, which becomes 0.842.
            float u = ((slot / 12 - c) % 1 + 1) % 1;
            // u runs left to right across the strip's width; -0.05 on z puts the point just in
            // front of the strip before it becomes pixels.
            var p = Camera.main.WorldToScreenPoint(strip.transform.position + new Vector3((u - 0.5f) * strip.transform.localScale.x, 0, -0.05f));
            string log = m.Run("mouse " + (int)p.x + " " + (int)p.y, "press", "release");
            Assert.Contains("videos/" + file + ".ogv: ", log);
            // Picking a thumbnail also turns the FPC towards the screen over 3 s.
            Assert.Contains("LookTo on FPC for 3 s", log);
        }
        var movie = Movie("VideoScreen");
        Click(m, "VideoScreen");
        Assert.Contains("Texture: event01", Host.Screen);
        m.Run("key escape");
        Go(m, "Hall");
        Assert.True(movie == null);
    }

    [Fact]
    public void FriendsGlideThenTurnAndVignetteVideo()
    {
        using var m = Enter("Friends");
        const string v = "VignetteCelebritesB/";
        Fail(m, v + "videoTrigger");
        // The glide button both moves the visitor and starts the vignette's video; 4 s lets both
        // finish.
        Assert.Contains("WWW " + MuseumController.mediasfolder + "videos/friends_b.ogv: ", Click(m, v + "glideButton") + m.Run("wait 4"));
        Vector3 b = F(v + "glideButton").transform.position, at = Visitor.transform.position;
        // Only the horizontal distance is checked, because the visitor keeps its height.
        Assert.True(new Vector3(b.x - at.x, 0, b.z - at.z).magnitude < 0.01f);
        var fpc = F("ToKeep/Visitor/FPC").transform;
        var look = F(v + "videoTrigger/Screen").transform.position - fpc.position;
        look.y = 0;
        // A dot product above 0.9998 means the FPC faces the screen within about 1.15 degrees,
        // with heights ignored.
        Assert.True(Vector3.Dot(fpc.forward, look.normalized) > 0.9998f);
        var movie = Movie(v + "videoTrigger/Screen");
        Assert.True(movie.isPlaying);
        // At 4.1 the visitor is outside the trigger's range, so the video pauses.
        Walk(m, v + "videoTrigger", 4.1f);
        Assert.False(movie.isPlaying);
    }
}
