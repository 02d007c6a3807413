/*
 * Covers the settings panel that space opens. One test sets every control, restarts on the same
 * state folder so the preferences persist, and reads the values back from the panel. Others check
 * the preferences a first start finds, the bounds and reset of the controls, and the moments when
 * space is ignored.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>J2: the settings panel (space) and its preferences across a restart.</summary>
public class SettingsTests
{
    static JS_MouseLook_WhenMouseDown Look(string path) => (JS_MouseLook_WhenMouseDown)GameObject.Find(path).GetComponent(typeof(JS_MouseLook_WhenMouseDown));

    [Fact]
    public void ValuesSetOnThePanelComeBackAfterARestartAndTheCacheIsCleared()
    {
        using var m = new TestMuseum();
        // The sliders set volume 0.5, head sensitivity 4 and speed 2.5; two "<" clicks step the
        // resolution choice before it is applied.
        m.Run("wait 20", "slider 1 0.5", "slider 2 4", "slider 3 2.5", "click <", "click <", "click Set Resolution to 1024 x 768", "wait 1",
            "click -", "click High Quality Videos (*)", "click Clear Cache at Next Start", "click Direct Access to DATA Card", "click _close_");
        Assert.Equal(1, PlayerPrefs.GetInt("ClearCache"));

        // Start restarts the world in the same folder, so the saved preferences and the cache are
        // read back.
        m.Start();
        string log = m.Run("wait 20", "key space", "screen");
        // The Hall bundle is downloaded again and not taken from the cache, because Clear Cache
        // was set before the restart.
        Assert.Contains("Hall.unity3d: 582 bytes", log);
        Assert.DoesNotContain("from the cache", log);
        // The default of 1 makes a missing key fail, so only a stored 0 passes.
        Assert.Equal(0, PlayerPrefs.GetInt("ClearCache", 1));
        foreach (var line in new[] { "AUDIO VOLUME CONTROL : 50 %", "HEAD ROTATION SENSITIVITY : 4", "MOVEMENT SPEED : 2.5 m/sec.",
            "CURRENT RESOLUTION : 1024 x 768", "Label: Simple", "Toggle [x]: High Quality", "Toggle [ ]: Clear Cache", "Toggle [x]: Direct Access" })
            Assert.Contains(line, log);
        Assert.Equal(4f, Look("ToKeep/Visitor/FPC/Main Camera").sensitivityY);
        Assert.True(MuseumController.HighQuality && MuseumController.DirectAccesstoDataCard);

        // Opening sets SceneLoading (OpenFloatingPanel); space closes it all the same.
        m.Run("key space");
        Assert.False(MuseumController.ViewSettings || MuseumController.SceneLoading);
    }

    [Fact]
    public void AFirstRunKeepsTheQualityLevelItFinds()
    {
        using var m = new TestMuseum(start: false);
        Directory.CreateDirectory(m.State);
        // The preferences file is written into the state folder before the first start; one second
        // after the start, the quality level is Good.
        File.WriteAllText(Path.Combine(m.State, "PlayerPrefs.txt"), "Quality\tFastest\n");
        m.Start();
        m.Run("wait 1");
        Assert.Equal(QualityLevel.Good, QualitySettings.currentLevel);
    }

    [Fact]
    public void PanelControlsKeepTheirBoundsAndResetRestoresTheDefaults()
    {
        using var m = new TestMuseum();
        m.Run("wait 20");
        ((MuseumController)GameObject.Find("ToKeep/Visitor").GetComponent(typeof(MuseumController))).SettingsDisplayWidth = 1024;
        m.Run("click <", "click Set Resolution to 1280 x 1024", "click <", "click Set Resolution to 1024 x 768", "wait 1");
        Assert.Equal(1280, Screen.width);
        // Two more "<" clicks reach 800 x 600 and four "-" clicks reach Fastest, showing where the
        // controls stop.
        m.Run("click <", "click <", "click -", "click -", "click -", "click -");
        Assert.Contains("Button: Set Resolution to 800 x 600", Host.Screen);
        Assert.Equal(QualityLevel.Fastest, QualitySettings.currentLevel);

        m.Run("click Simple Quality Videos");
        Assert.True(MuseumController.HighQuality);
        m.Run("click High Quality Videos (*)", "wait 0.1");
        Assert.False(MuseumController.HighQuality);
        Assert.Contains("Toggle [x]: Simple Quality Videos", Host.Screen);

        // Several values are changed first, so the reset visibly brings back Beautiful, volume
        // 0.8, sensitivity 10 and direct access off.
        m.Run("slider 1 0.1", "slider 2 3", "click Direct Access to DATA Card", "click RESET SETTINGS TO DEFAULT VALUES", "wait 0.1");
        Assert.Equal(QualityLevel.Beautiful, QualitySettings.currentLevel);
        Assert.Equal(0.8f, AudioListener.volume);
        Assert.Equal(10f, Look("ToKeep/Visitor/FPC/Main Camera").sensitivityY);
        Assert.False(MuseumController.DirectAccesstoDataCard);
    }

    [Fact]
    public void SpaceIsIgnoredWhileALevelLoadsAndInTheLibraryAndCreditsOpenFromThePanel()
    {
        using var m = new TestMuseum();
        // One second in, the Hall is still loading, so space does not open the panel.
        m.Run("wait 1", "key space");
        Assert.False(MuseumController.ViewSettings);

        // The credits button closes the panel and fetches credits.xml.
        m.Run("wait 20", "click _close_", "key space", "click GENERAL TERMS & CREDITS", "wait 1");
        Assert.False(MuseumController.ViewSettings);
        Assert.Contains("credits/credits.xml: ", m.Log);
        Assert.Contains("Button: General terms", Host.Screen);

        m.Run("click _close_");
        // Once the library level is loaded, space is ignored again.
        GameObject.Find("ToKeep/Visitor").SendMessage("LoadMediatheque");
        m.Run("wait 3", "key space");
        Assert.Contains("level loaded: mediatheque", m.Log);
        Assert.False(MuseumController.ViewSettings);
    }
}
