/*
 * Drives the whole museum through a scripted host and checks walking, the map, doors, artwork
 * cards and the library in the rooms the start builds. Each test builds its own TestMuseum and
 * feeds it command strings through Run. It then checks the returned log, Host.Screen (the GUI
 * lines drawn) and live objects such as the visitor transform and its walk component. Private
 * fields of the walk component are read by reflection through Field, so renaming them breaks these
 * tests only when they run.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>J4–J7, J9: map, room change, click to walk, artwork card, library door, in the rooms the start builds.</summary>
public class NavigationTests
{
    /// <summary>
    /// Waits 20 seconds for the start to finish and closes the opening panel, so each test begins
    /// standing in the hall; the caller owns the returned museum and disposes it with using.
    /// </summary>
    static TestMuseum InHall()
    {
        var m = new TestMuseum();
        m.Run("wait 20", "click _close_");
        return m;
    }

    /// <summary>
    /// Looked up by path on every use, so it always reaches the visitor that is live at the time of
    /// the call, including after a level load.
    /// </summary>
    static Transform Visitor => GameObject.Find("ToKeep/Visitor").transform;
    static OneClickAndGo Walk => (OneClickAndGo)Visitor.GetComponent(typeof(OneClickAndGo));
    /// <summary>
    /// Reads a private instance field of the live walk component; if the field is missing or
    /// renamed, GetField returns null and the GetValue call throws.
    /// </summary>
    static object Field(string name) => typeof(OneClickAndGo).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Walk);
    /// <summary>
    /// Projects a world point through the main camera to screen pixels and builds a mouse command
    /// from them, so the pointer lands on that object whatever the camera pose.
    /// </summary>
    static string Mouse(Vector3 world) { var s = Camera.main.WorldToScreenPoint(world); return "mouse " + s.x + " " + s.y; }

    [Fact]
    public void AShortClickOnTheFloorWalksThereOnTheGroundAndAWallStopsTheWalk()
    {
        using var m = InHall();
        // A press and release with no wait between them is a short click on the floor below screen
        // centre; 13 seconds lets the walk finish.
        string log = m.Run("mouse 960 300", "press", "release", "wait 13");
        Assert.Contains("iTween LookTo on FPC", log);
        Assert.InRange(Visitor.position.z, 11.3f, 11.8f);
        // The walk keeps the visitor at eye height above the floor: 0.1 plus 3.064758, compared to
        // four decimals.
        Assert.Equal(0.1f + 3.064758f, Visitor.position.y, 4);
        // A click at screen centre aims past the far wall; the asserted range stops the visitor
        // 2.4 to 2.6 m before it, with no tween left running.
        m.Run("mouse 960 540", "press", "release", "wait 10");
        Assert.InRange(Visitor.position.z, 17.4f, 17.6f); // the far wall is at z = 20
        Assert.Equal(0, iTween.Count());
    }

    [Fact]
    public void ALongPressDoesNotWalkAndTheRightButtonStopsAWalk()
    {
        using var m = InHall();
        // A half-second hold before release counts as a long press, so no MoveTo reaches the log.
        Assert.DoesNotContain("MoveTo", m.Run("mouse 960 300", "press", "wait 0.5", "release", "wait 1"));
        // Here the press and release form a short click at the same point; the right click one
        // second into that walk stops it.
        m.Run("press", "release", "wait 1", "rightclick");
        float z = Visitor.position.z;
        m.Run("wait 3");
        Assert.Equal(z, Visitor.position.z);
        // The stop leaves the visitor between z 1 and 2, and three more seconds do not move it.
        Assert.InRange(z, 1, 2);
    }

    [Fact]
    public void TheMapShowsTheRoomsMarksTheCurrentOneAndTogglesFullScreen()
    {
        using var m = InHall();
        m.Run("click MapButtonSOLO", "wait 0.1");
        // The entrance and full-screen buttons sit ten screen lines apart, which fixes how many
        // lines the first map page draws between them.
        Assert.Equal(10, Host.Screen.IndexOf("Button: FULL SCREEN") - Host.Screen.IndexOf("Button: MUSEUM ENTRANCE"));
        Assert.Contains("Button: EXIT MUSEUM / QUIT", Host.Screen);
        // The first icon holds the "on" texture, which marks the room the visitor is in.
        Assert.Same(Walk.iconON, Walk.icons[0]);
        m.Run("click MoreButton", "wait 0.1");
        // The next page lists 18 buttons whose caption starts with a number and a space, such as
        // "3 White".
        Assert.Equal(18, Host.Screen.Count(s => System.Text.RegularExpressions.Regex.IsMatch(s, @"^Button: \d+ ")));
        m.Run("click _close_", "wait 0.1");
        Assert.Contains("Button: MapButtonCLOSE", Host.Screen);
        // From the start's 1920x1080 full screen this gives a 1024x768 window; a second click from
        // the map restores the first mode.
        m.Run("click FULL SCREEN", "wait 1");
        Assert.Equal((1024, 768, false), (Screen.width, Screen.height, Screen.fullScreen));
        m.Run("click MapButtonSOLO", "click FULL SCREEN", "wait 1");
        Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
    }

    [Fact]
    public void TheMapTeleportsInsideTheRoomShownAndLoadsAnother()
    {
        using var m = InHall();
        // Walking first moves the visitor away, so the teleport below is a real change of
        // position.
        m.Run("mouse 960 300", "press", "release", "wait 13");
        string log = m.Run("click MapButtonSOLO", "click MUSEUM ENTRANCE", "wait 3");
        // The entrance lies in the room already shown, so its bundle is not fetched again and the
        // visitor is only placed at the arrival point.
        Assert.DoesNotContain("Hall.unity3d", log);
        Assert.Equal(new Vector3(0, 3.164758f, -5), Visitor.position);
        // A room in another bundle is downloaded and then loaded.
        log = m.Run("click THEMES & VARIATIONS", "wait 6");
        Assert.Contains("Pastel.unity3d", log);
        Assert.Contains("level loaded: Pastel", log);
    }

    [Fact]
    public void ADoorLoadsItsRoomWithACrossfadeAndEveryRoomIsLeftCleanly()
    {
        using var m = InHall();
        // Pressing and releasing on the door object walks the visitor to it before the room loads.
        string log = m.Run("press Pastel", "release Pastel", "wait 7");
        Assert.Contains("MoveTo on Visitor for 5.", log); // about 23 m at four times 1 m/s
        Assert.Contains("scenes/Pastel.unity3d: ", log);
        Assert.Contains("level loaded: Pastel", log);
        Assert.Equal(new Vector3(0, 3.164758f, -5), Visitor.position); // PositionFrom_Hall
        m.Run("wait 5");
        // Five more seconds let the crossfade end: the second channel plays the room's sound at
        // 0.6 and the first is stopped at volume 0.
        var channels = Walk.GetComponent<MuseumController>().AudioChannels;
        Assert.Equal(("themes", 0.6f), (channels[1].audio.clip.name, channels[1].audio.volume));
        Assert.False(channels[0].audio.isPlaying);
        Assert.Equal(0f, channels[0].audio.volume);
        Assert.DoesNotContain("audios/", m.Run("click MapButtonSOLO", "click MoreButton", "click 3 White", "wait 6")); // same sound
        // Leaving each room sends to its objects (SendQuitToScene) before the next level loads.
        foreach (var (button, level) in new[] { ("VERY MELDEVEX", "Very"), ("CREATING COUTURE", "VG_GG"), ("MUSES & FRIENDS", "Friends"),
                                                ("EXHIBITIONS & EVENTS", "Events"), ("MAISON MELDEVEX", "Company"), ("MUSEUM ENTRANCE", "Hall") })
        {
            // Each room loads from its map button within six seconds; the far clip plane is 20 in
            // one room and 100 in all the others.
            Assert.Contains("level loaded: " + level, m.Run("click " + button, "wait 6"));
            Assert.Equal(level == "Very" ? 20 : 100, Camera.main.farClipPlane);
        }
    }

    [Fact]
    public void AFailedBundleReturnsToTheRoomLeftAndCanBeAskedForAgainAndTheBundleShownLoadsNothing()
    {
        // Built without starting, so the config can be edited before the start reads it.
        using var m = new TestMuseum(start: false);
        string config = Path.Combine(m.DataPath, "XML", "config.xml");
        // Two room bundles get a path the server cannot serve, and a third room is given the
        // hall's own bundle.
        File.WriteAllText(config, File.ReadAllText(config).Replace("\"Company.unity3d\"", "\"gone/Company.unity3d\"").Replace("\"Black.unity3d\"", "\"gone/Black.unity3d\"")
            .Replace("\"White.unity3d\"", "\"Hall.unity3d\""));
        m.Start();
        m.Run("wait 20", "click _close_");
        // Twice each: by the door (the room left is reloaded), then by the map (its entry names an arrival marker).
        foreach (var (go, bundle) in new[] { (new[] { "press Company", "release Company", "wait 16" }, "Company"), (new[] { "click MapButtonSOLO", "click MoreButton", "click 5 Black", "wait 6", "click MapButtonCLOSE" }, "Black") })
            for (int i = 0; i < 2; i++)
            {
                // Each failure must leave the hall loaded, no load pending, the fader clear and
                // the map button back, so the second pass can ask for the same room again.
                string log = m.Run(go);
                // The failed link holds the test server's port and the changed path.
                Assert.Contains("SCENE download failed. (Incorrect link?) http://127.0.0.1:" + m.Port + "/scenes/gone/" + bundle + ".unity3d", log);
                // The last load in the whole log, not only in this run, must be the hall.
                Assert.EndsWith("level loaded: Hall", Host.LogLines.Last(l => l.Contains("level loaded")));
                Assert.False(MuseumController.SceneLoading);
                Assert.Equal(0f, GameObject.Find("ToKeep/FadeInOut").guiTexture.color.a);
                Assert.Contains("Button: MapButtonSOLO", Host.Screen);
            }
        // A room whose bundle is the one shown: nothing is loaded and the screen comes back.
        Assert.DoesNotContain("level loaded", m.Run("click MapButtonSOLO", "click MoreButton", "click 3 White", "wait 6", "click MapButtonCLOSE"));
        // Even when nothing loads, the loading flag and the fader are reset.
        Assert.False(MuseumController.SceneLoading);
        Assert.Equal(0f, GameObject.Find("ToKeep/FadeInOut").guiTexture.color.a);
    }

    [Fact]
    public void APictureShowsItsBarWithTheCutThumbnailAndOpensItsCard()
    {
        using var m = InHall();
        // Clicking a picture walks to it and shows its bottom bar with its label.
        string log = m.Run("press 1101", "release 1101", "wait 6");
        Assert.Contains("MoveTo on Visitor for 5.", log);
        Assert.Contains("Label: Evening gown in silk faille", Host.Screen);
        var thumb = (Texture2D)Field("vignette");
        Assert.Equal((8, 8), (thumb.width, thumb.height)); // UVs 0 and 3 take the left half of 16x8
        Assert.Equal(2f / 3, (float)Field("VignetteRatio"), 3);
        // A short click elsewhere hides the bar: its rectangle's top moves to the screen height,
        // just below the visible area.
        m.Run("press", "release", "wait 0.3");
        Assert.False(Walk.BottomBarVisible);
        Assert.Equal((float)Screen.height, ((Rect)Field("BottomBarRect")).y);
        m.Run("press 1101", "release 1101", "wait 2");
        // The card request carries the picture's reference and its related key.
        Assert.Contains("getfiche.php?ref=1101&relatedkey=ean", m.Run("click MoreButton", "wait 1"));
    }

    [Fact]
    public void AModelCountsWhereItsTexelIsNotTransparent()
    {
        using var m = InHall();
        // Half a unit left of the model's centre the texel is transparent: the arrow is parked far
        // off at (0,-100,1000) and a click makes a plain floor walk.
        var model = GameObject.Find("1102").transform.position;
        m.Run(Mouse(model + new Vector3(-0.5f, 0, 0)), "wait 0.1");
        Assert.Equal(new Vector3(0, -100, 1000), Walk.MyArrow.transform.position);
        string log = m.Run("press", "release", "wait 10");
        Assert.Contains("MoveTo on Visitor for 9.", log); // a plain walk, at 1 m/s
        Assert.False(Walk.BottomBarVisible);
        // Half a unit right the texel counts: the arrow sits 2.1 above the model and a click opens
        // its bar.
        m.Run(Mouse(model + new Vector3(0.5f, 0, 0)), "wait 0.1");
        Assert.Equal(model + new Vector3(0, 2.1f, 0), Walk.MyArrow.transform.position);
        m.Run("press", "release", "wait 2");
        Assert.Contains("Label: Meldevex Bratavan in his studio", Host.Screen);
    }

    [Fact]
    public void APhotoRoomOffersAFrontViewAndDirectAccessOpensTheCardAtOnce()
    {
        using var m = InHall();
        // Loads the photo room from the map's second page, then walks to a photo.
        m.Run("click MapButtonSOLO", "click MoreButton", "click 14 Photographers", "wait 6", "click MapButtonCLOSE", "press 2301", "release 2301", "wait 6");
        // Front view places the visitor squarely before the picture.
        m.Run("click FrontviewButton", "wait 3");
        Assert.Equal(-4f, Visitor.position.x, 2);
        Assert.Equal(16.95f, Visitor.position.z, 2); // 3 m before the picture
        Assert.Contains("Label: Drametra Obrolor in the red cocktail dress", Host.Screen);
        Assert.Contains("getfiche.php?ref=2301&relatedkey=photographe", m.Run("click MoreButton", "wait 1"));
        // Space brings up the panel holding the Direct Access button; once it is pressed, a click
        // on the photo requests its card within three seconds.
        m.Run("click _close_", "wait 1", "key space", "click Direct Access to DATA Card", "click _close_");
        Assert.Contains("getfiche.php?ref=2301&", m.Run("press 2301", "release 2301", "wait 3"));
    }

    [Fact]
    public void TheLibraryDoorLeadsToTheLibraryAndTheMapLeadsBack()
    {
        using var m = InHall();
        // The standard camera is kept so the test can check it is disabled in the library and main
        // again afterwards.
        var camera = Walk.StandardCamera;
        string log = m.Run("press Mediatheque", "release Mediatheque", "wait 10");
        Assert.Contains("level loaded: mediatheque", log);
        Assert.Contains("AudioTo on AudioChannel1", log);
        Assert.True(MuseumController.MediathequeActive);
        Assert.False(camera.enabled);
        log = m.Run("click MapButtonSOLO", "click MUSEUM ENTRANCE", "wait 6");
        Assert.Contains("level loaded: Hall", log);
        // Back in the hall the same camera is main again, with far clip 100 and its mouse look
        // enabled.
        Assert.Contains("AudioChannel2 plays hall", log);
        Assert.Same(camera, Camera.main);
        Assert.Equal(100, camera.farClipPlane);
        Assert.True(((Behaviour)camera.GetComponent("JS_MouseLook_WhenMouseDown")).enabled);
    }
}
