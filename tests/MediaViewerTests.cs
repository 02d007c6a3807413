/*
 * Exercises the media viewer on GUI_VIEWER, opening documents three ways: setting the visitor's
 * OneClickAndGo target by reflection and calling ViewMediaCard, clicking the settings' video
 * buttons, or sending RequestMediaData to the viewer. Tests then check the requests in the log,
 * the screen lines the viewer draws, its audio source, and the static flags
 * MuseumController.SceneLoading and STATIC_Holder.GUIActive. Related-document slides are counted
 * as the screen's button and toggle lines. Closing the viewer is expected to clear both flags.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using MuseumHost;
using UnityEngine;
using Xunit;

/// <summary>J10: the media viewer (GUI_VIEWER's MediaGUI) opened from the museum's card and from the library's wall.</summary>
public class MediaViewerTests
{
    static GameObject Viewer => GameObject.Find("GUI_VIEWER");
    /// <summary>
    /// Counts only lines exactly equal to these two, so ARROW_LEFT, _close_ and other buttons are
    /// not counted.
    /// </summary>
    static int Slides => Host.Screen.Count(s => s is "Button: button" or "Button: toggle");

    /// <summary>The museum reached, settings closed, the card of that artwork opened as ViewMediaCard opens it.</summary>
    static TestMuseum Card(string id)
    {
        var m = new TestMuseum();
        m.Run("wait 20", "click _close_");
        Open(m, id);
        return m;
    }

    static void Open(TestMuseum m, string id)
    {
        var walk = GameObject.Find("ToKeep/Visitor").GetComponent(typeof(OneClickAndGo));
        // currentObjId is non-public, so it is set by reflection; if no such field exists,
        // GetField gives null and SetValue throws.
        typeof(OneClickAndGo).GetField("currentObjId", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(walk, id);
        ((OneClickAndGo)walk).ViewMediaCard();
        m.Run("wait 1");
    }

    [Fact]
    public void AnImageVideoOr360ViewThatFailsToLoadLeavesTheSlidesClickable()
    {
        using var m = new TestMuseum(start: false);
        m.Medias = Path.Combine(m.Dir, "medias");
        TestMuseum.Copy(Path.Combine(TestMuseum.Root, "medias"), m.Medias);
        // Each pair is the id to open and the file to delete; the 360 view's id is its bundle file
        // name.
        var missing = new[] { ("1101", "images/1101.jpg"), ("2001", "videos/2001.ogv"), ("1902.unity3d", "360/1902.unity3d") };
        foreach (var (_, file) in missing)
            File.Delete(Path.Combine(m.Medias, "library", "medias", file));
        m.Start();
        m.Run("wait 20", "click _close_");
        foreach (var (id, file) in missing)
        {
            Open(m, id);
            Assert.Contains(file + ": 404", m.Log);
            // Even after a 404, the slide button still sends a getfiche request, so the strip
            // stays clickable.
            Assert.Contains("getfiche.php?ref=", m.Run("click button", "wait 1"));
            m.Run("click _close_", "wait 1");
        }
    }

    [Fact]
    public void CardOpensTheImageWithSixOfItsNineSlidesAndARelatedOneThenCloseGivesControlBack()
    {
        using var m = Card("1101");
        Assert.Contains("getfiche.php?ref=1101&relatedkey=ean: ", m.Log);
        Assert.Contains("medias/images/1101.jpg: ", m.Log);
        Assert.Contains("thumbs/3201_240x188.jpg: ", m.Log); // the 8th related thumbnail
        Assert.Contains("Label: Evening gown in silk faille", Host.Screen);
        Assert.Equal(6, Slides);
        Assert.Contains("Texture: iconeAnimation", Host.Screen); // over the 360 view's slide
        // SceneLoading stays on while the viewer is open; the close below must clear it.
        Assert.True(MuseumController.SceneLoading);

        m.Run("slider 1 2", "click ARROW_RIGHT", "wait 0.1");
        Assert.Contains("VerticalSlider #1: 2", Host.Screen);
        Assert.Contains("Button: ARROW_LEFT", Host.Screen); // the strip moved by one
        // The first visible slide now opens ref 2201 instead of 1101.
        m.Run("click button", "wait 1");
        Assert.Contains("getfiche.php?ref=2201&relatedkey=ean: ", m.Log);
        Assert.Contains("Label: Illustration of the silk faille gown", Host.Screen);
        Assert.Contains("VerticalSlider #1: 1", Host.Screen); // a new document starts unzoomed
        Assert.Equal(6, Slides);

        m.Run("click _close_", "wait 1");
        Assert.DoesNotContain("Button: _close_", Host.Screen);
        Assert.False(MuseumController.SceneLoading || STATIC_Holder.GUIActive);
    }

    [Fact]
    public void VideoFromTheSettingsPlaysFromTheHighQualityFolderWithItsControls()
    {
        using var m = new TestMuseum();
        m.Run("wait 20", "click High Quality Videos (*)", "click How to Use...", "wait 0.5");
        Assert.Contains("getfiche.php?ref=How-to-use&relatedkey=ean: ", m.Log);
        Assert.Contains("medias/videos_hq/How-to-use.ogv: ", m.Log);
        // The time label reads position | duration: this video is one second long and starts at
        // zero.
        Assert.Contains("Label: 0:00:00 | 0:00:01", Host.Screen);
        // A video opened from the settings has no related documents, so its own slide is the only
        // one.
        Assert.Equal(1, Slides);
        var sound = Viewer.audio;
        Assert.True(sound.isPlaying);

        m.Run("click BTN_Pause");
        float at = sound.time;
        m.Run("wait 0.2");
        Assert.Contains("Button: BTN_Play", Host.Screen);
        // Paused, the audio time does not move over 0.2 s; Play then carries it past that time.
        Assert.Equal(at, sound.time);
        m.Run("click BTN_Play", "wait 0.1");
        Assert.True(sound.isPlaying && sound.time > at);
        // Rewind brings the time back below the paused point, slider 1 sets the volume to 0.3, and
        // after BTN_Reduced the screen offers BTN_Fullscreen and no Related documents label.
        m.Run("click BTN_Rewind", "slider 1 0.3", "click BTN_Reduced", "wait 0.1");
        Assert.True(sound.time < at);
        Assert.Equal(0.3f, sound.volume);
        Assert.Contains("Button: BTN_Fullscreen", Host.Screen);
        Assert.DoesNotContain("Label: Related documents", Host.Screen);

        // With Simple Quality chosen, the same video is fetched from videos rather than videos_hq.
        m.Run("click BTN_Fullscreen", "click _close_", "key space", "click Simple Quality Videos", "click How to Use...", "wait 0.5");
        Assert.Contains("medias/videos/How-to-use.ogv: ", m.Log);
        m.Run("click _close_");
    }

    [Fact]
    public void ThreeSixtyBundleTurnsFrameByFrameWhileATurnButtonIsHeld()
    {
        using var m = Card("1902.unity3d");
        Assert.Contains("360/1902.unity3d: ", m.Log);
        Assert.Contains("Texture: frame_01", Host.Screen);
        Assert.DoesNotContain("VerticalSlider #1: 1", Host.Screen); // no zoom
        m.Run(Enumerable.Repeat("click turn_left", 4).ToArray()); // a new frame every 0.04 s held
        Assert.Contains("Texture: frame_02", Host.Screen);
        m.Run(Enumerable.Repeat("click turn_right", 4).ToArray());
        Assert.Contains("Texture: frame_01", Host.Screen);
        m.Run("click _close_"); // the next start would find the panel's lock still set
    }

    [Fact]
    public void LibraryIndexPagesThroughTheWallResultsAndAnUnknownIdClosesTheViewer()
    {
        using var m = new TestMuseum();
        m.Run("wait 20", "click _close_");
        MuseumController.MediathequeActive = true; // what LoadMediatheque sets; a later start does not clear it
        try { InTheLibrary(m); } finally { MuseumController.MediathequeActive = false; }
    }

    static void InTheLibrary(TestMuseum m)
    {
        // The viewer turns off the Wall Camera while it is open and turns it back on when it
        // closes, so the test builds that camera under visitor to watch it.
        var wall = World.Make("Wall Camera", World.Make("visitor").transform, Vector3.zero, typeof(Camera));
        World.Make("Interface Text Camera", wall.transform, Vector3.zero, typeof(Camera));
        var result = new XmlDocument();
        result.LoadXml(new WWW(MuseumController.libraryQuery + "reqinit.php?action=media&type=garment").text);
        WallGenerator.xmlThumbnails = result.GetElementsByTagName("th");
        MediaGUI.relatedkey = "ean";
        // The arguments are the id, true, the zero-based position 0 and the thumbnail count;
        // position 0 of 12 shows as 1 / 12 with no left arrow.
        Viewer.SendMessage("RequestMediaData", new object[] { "1101", true, 0, WallGenerator.xmlThumbnails.Count });
        m.Run("wait 1");
        Assert.Contains("Label: 1 / 12", Host.Screen);
        Assert.DoesNotContain("Button: ARROW_LEFT", Host.Screen);
        Assert.False(wall.camera.enabled);

        m.Run("click ARROW_RIGHT", "wait 1");
        Assert.Contains("Label: 2 / 12", Host.Screen);
        Assert.Contains("Label: Pastel day dress", Host.Screen);
        Assert.Equal(2, Slides); // itself and its one related record
        m.Run("click ARROW_LEFT", "wait 1");
        Assert.Contains("Label: Evening gown in silk faille", Host.Screen);
        Assert.Equal(6, Slides);

        // An unknown id gets a 404 from getfiche, and the viewer closes itself, re-enabling the
        // wall camera and clearing GUIActive.
        Viewer.SendMessage("RequestMediaData", new object[] { "nope", true });
        m.Run("wait 1");
        Assert.Contains("getfiche.php?ref=nope&relatedkey=ean: 404", m.Log);
        Assert.DoesNotContain("Button: _close_", Host.Screen);
        Assert.True(wall.camera.enabled);
        Assert.False(STATIC_Holder.GUIActive);
    }

    [Fact]
    public void SecondsShowAsHoursMinutesSeconds()
    {
        using var m = new TestMuseum(start: false);
        m.Start();
        var v = (MediaGUI)Viewer.GetComponent(typeof(MediaGUI));
        // 3725 s is 1 h, 2 min and 5 s; 59.9 s shows as 0:00:59, so seconds are truncated, not
        // rounded.
        Assert.Equal("1:02:05", v.ConvertSecondsToHMS(3725));
        Assert.Equal("0:00:59", v.ConvertSecondsToHMS(59.9f));
        Assert.Equal("0:10:00", v.ConvertSecondsToHMS(600));
    }
}
