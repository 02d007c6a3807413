/*
 * Builds a small host scene by hand with the visitor, its FPC and camera, a disabled walk script
 * and one older settings controller, then drives that controller through the host. One test checks
 * that a failed hall download gives the screen back and can be asked for again, the other that the
 * panel sliders set the look axes and speed and that Default resets them.
 */
using System;
using System.IO;
using System.Linq;
using MuseumHost;
using UnityEngine;
using Xunit;

/// <summary>J3: the older settings controller on the visitor of a host scene.</summary>
public class OlderControllersTests
{
    /// <summary>What the older scene holds: ToKeep/Visitor with the controller and a walk script that does not
    /// run (it answers the panel's messages), FPC and Main Camera with mouse look.</summary>
    static GameObject Scene(TestMuseum m, Type controller)
    {
        // Clears host and world state left by earlier tests before the scene is built.
        Host.Reset(); World.ResetScripts();
        Host.Output = m.Output.WriteLine;
        // Data, prefs and cache all point into the test's own folder.
        Application.dataPath = m.DataPath;
        PlayerPrefs.FilePath = Path.Combine(m.Dir, "prefs");
        Caching.FolderPath = Path.Combine(m.Dir, "cache");
        // ToKeep carries DontDestroyOnLoad, so the visitor under it survives level loads.
        var keep = World.Make("ToKeep", null, default, typeof(DontDestroyOnLoad));
        var visitor = World.Make("Visitor", keep.transform);
        var fpc = World.Make("FPC", visitor.transform, default, typeof(JS_MouseLook_WhenMouseDown));
        var cam = World.Make("Main Camera", fpc.transform, default, typeof(Camera), typeof(JS_MouseLook_WhenMouseDown));
        cam.tag = "MainCamera";
        var walk = (OneClickAndGo)World.Fill(visitor.AddComponent(typeof(OneClickAndGo)));
        (walk.enabled, walk.FPC, walk.StandardCamera) = (false, fpc, cam.camera);
        // dynamic lets the same helper set fields on either controller type; a missing field fails
        // only at run time.
        dynamic c = World.Fill(visitor.AddComponent(controller));
        (c.MouseLookX_Gameobject, c.MouseLookY_Gameobject) = (fpc, cam);
        return visitor;
    }

    static float Speed(GameObject visitor) => ((OneClickAndGo)visitor.GetComponent(typeof(OneClickAndGo))).MetersBySeconds;
    static JS_MouseLook_WhenMouseDown Look(string path) => (JS_MouseLook_WhenMouseDown)GameObject.Find(path).GetComponent(typeof(JS_MouseLook_WhenMouseDown));
    static (float x, float y) Axes() => (Look("ToKeep/Visitor/FPC").sensitivityX, Look("ToKeep/Visitor/FPC/Main Camera").sensitivityY);

    [Fact]
    public void MuseumSceneControllerGivesTheScreenBackAfterAFailedHallAndAsksForItAgain()
    {
        using var m = new TestMuseum(start: false); // no server: the hall's bundle cannot be fetched
        dynamic c = Scene(m, typeof(MuseumSceneController)).GetComponent(typeof(MuseumSceneController));
        (c.faderInOut, c.BlackColor) = (World.Make("FadeInOut", null, default, typeof(GUITexture)), Color.black);
        // Pass one sees the controller's own start fail; pass two asks for the hall again by
        // message, and the failure count must grow to two.
        for (int i = 1; i <= 2; i++)
        {
            if (i == 2) GameObject.Find("ToKeep/Visitor").SendMessage("StartDownload", new string[] { "Hall", null });
            m.Run("wait 5");
            Assert.Equal(i, Host.LogLines.Count(l => l.StartsWith("SCENE download failed")));
            // The fader is cleared after each failure, and no load stays pending.
            Assert.Equal(0f, ((GameObject)c.faderInOut).guiTexture.color.a);
            Assert.False(MuseumSceneController.SceneLoading);
        }
    }

    [Fact]
    public void SettingsToKillSlidersSetBothAxesAndTheSpeedAndDefaultResetsThem()
    {
        using var m = new TestMuseum(start: false);
        var visitor = Scene(m, typeof(_SettingsToKILL));
        // Space opens the panel and "screen" captures the GUI it draws.
        m.Run("key space", "screen");
        Assert.Contains("Label: Rotation Sensitivity : 15", Host.Screen);
        // Slider 1 sets both mouse look sensitivities to 7, slider 2 sets the walking speed to 3.
        m.Run("slider 1 7", "slider 2 3", "wait 0.1");
        Assert.Equal(((7f, 7f), 3f), (Axes(), Speed(visitor)));
        m.Run("click Default", "wait 0.1");
        // Default restores 10 on each axis and 1 m/s.
        Assert.Equal(((10f, 10f), 1f), (Axes(), Speed(visitor)));
        m.Run("key space");
        // A second space closes the panel, so nothing is drawn.
        Assert.Empty(Host.Screen);
    }
}
