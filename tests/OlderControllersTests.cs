using System;
using System.IO;
using MuseumHost;
using UnityEngine;
using Xunit;

/// <summary>J3: the older settings controllers, each on the visitor of a host scene.</summary>
public class OlderControllersTests
{
    /// <summary>What the older scene holds: ToKeep/Visitor with the controller and a walk script that does not
    /// run (it answers the panel's messages), FPC and Main Camera with mouse look, audio channels, fader,
    /// title and GUI_VIEWER; a level gets its stairs marker and fades in, as its placer does.</summary>
    static GameObject Scene(TestMuseum m, Type controller)
    {
        Host.Reset(); World.ResetScripts();
        Host.Output = m.Output.WriteLine;
        Application.dataPath = m.DataPath;
        PlayerPrefs.FilePath = Path.Combine(m.Dir, "prefs");
        Caching.FolderPath = Path.Combine(m.Dir, "cache");
        var keep = World.Make("ToKeep", null, default, typeof(DontDestroyOnLoad));
        var visitor = World.Make("Visitor", keep.transform);
        var fpc = World.Make("FPC", visitor.transform, default, typeof(JS_MouseLook_WhenMouseDown));
        var cam = World.Make("Main Camera", fpc.transform, default, typeof(Camera), typeof(JS_MouseLook_WhenMouseDown));
        cam.tag = "MainCamera";
        var walk = (OneClickAndGo)World.Fill(visitor.AddComponent(typeof(OneClickAndGo)));
        (walk.enabled, walk.FPC, walk.StandardCamera) = (false, fpc, cam.camera);
        dynamic c = World.Fill(visitor.AddComponent(controller));
        (c.MouseLookX_Gameobject, c.MouseLookY_Gameobject) = (fpc, cam);
        if (controller == typeof(MuseumSceneController))
        {
            c.AudioChannels = new[] { World.Make("AudioChannel1", keep.transform, default, typeof(AudioSource)), World.Make("AudioChannel2", keep.transform, default, typeof(AudioSource)) };
            c.faderInOut = World.Make("FadeInOut", keep.transform, default, typeof(GUITexture));
            c.BlackColor = Color.black;
            World.Make("MeldevexTitle", keep.transform, default, typeof(GUITexture));
            World.Make("GUI_VIEWER", keep.transform, default, typeof(Credits));
        }
        Host.LevelBuilder = level => { World.Make("DownStairsPosition", null, new Vector3(0, -6, -10)); visitor.SendMessage("ScreenFadeIN"); };
        return visitor;
    }

    static float Speed(GameObject visitor) => ((OneClickAndGo)visitor.GetComponent(typeof(OneClickAndGo))).MetersBySeconds;
    static JS_MouseLook_WhenMouseDown Look(string path) => (JS_MouseLook_WhenMouseDown)GameObject.Find(path).GetComponent(typeof(JS_MouseLook_WhenMouseDown));
    static (float x, float y) Axes() => (Look("ToKeep/Visitor/FPC").sensitivityX, Look("ToKeep/Visitor/FPC/Main Camera").sensitivityY);

    [Fact]
    public void MuseumSceneControllerLoadsTheHallAndItsPanelValuesComeBackAfterARestart()
    {
        using var m = new TestMuseum(start: false);
        using var server = new MuseumServer.LibraryServer(Path.Combine(TestMuseum.Root, "medias"), m.Port);
        Scene(m, typeof(MuseumSceneController));
        string log = m.Run("wait 20");
        Assert.Contains("/scenes/Hall.unity3d", log);
        Assert.Contains("level loaded: Hall", log);
        Assert.Contains("plays hall", log);
        Assert.Contains("Box: MELDEVEX VIRTUAL MUSEUM SETTINGS", Host.Screen);
        Assert.Contains("Label: Audio Volume Control : 80 %", Host.Screen);

        m.Run("slider 1 0.3", "slider 2 5", "click Advanced Settings", "click Less", "wait 0.1");
        Assert.Contains("Label: Quality Setting : Simple", Host.Screen);
        m.Run("click Close");

        var visitor = Scene(m, typeof(MuseumSceneController));
        m.Run("wait 20");
        Assert.DoesNotContain("Box: MELDEVEX VIRTUAL MUSEUM SETTINGS", Host.Screen);
        Assert.Equal((0.3f, (5f, 5f), QualityLevel.Simple), (AudioListener.volume, Axes(), QualitySettings.currentLevel));

        m.Run("key space", "click Default Values", "wait 0.1");
        Assert.Equal((0.8f, (10f, 10f), 1f, QualityLevel.Beautiful), (AudioListener.volume, Axes(), Speed(visitor), QualitySettings.currentLevel));
        // The credits button writes the values and asks GUI_VIEWER; Credits reads the later controller's
        // medias folder, which this scene never sets: left as it is.
        m.Run("click Read General Terms & Credits");
        Assert.Equal(10f, PlayerPrefs.GetFloat("HeadRotation"));
        Assert.Contains("WWW credits/credits.xml", m.Log);
    }

    [Fact]
    public void SettingsToKillSlidersSetBothAxesAndTheSpeedAndDefaultResetsThem()
    {
        using var m = new TestMuseum(start: false);
        var visitor = Scene(m, typeof(_SettingsToKILL));
        m.Run("key space", "screen");
        Assert.Contains("Label: Rotation Sensitivity : 15", Host.Screen);
        m.Run("slider 1 7", "slider 2 3", "wait 0.1");
        Assert.Equal(((7f, 7f), 3f), (Axes(), Speed(visitor)));
        m.Run("click Default", "wait 0.1");
        Assert.Equal(((10f, 10f), 1f), (Axes(), Speed(visitor)));
        m.Run("key space");
        Assert.Empty(Host.Screen);
    }
}
