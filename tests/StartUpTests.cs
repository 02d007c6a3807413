/*
 * Starts museums from fresh copies of the data. One test checks that a first run reaches the Hall
 * and shows the settings panel, and that closing it stores FirstRun as 0 so a restart shows no
 * panel. Others change or remove the local config.xml before starting and read the notice, the log
 * or the quit request that follows.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>J1: start-up reaches the Hall; the settings panel opens on a first run only.</summary>
public class StartUpTests
{
    [Fact]
    public void FirstRunReachesTheHallThenOpensTheSettingsAndALaterRunDoesNot()
    {
        using var m = new TestMuseum();
        string log = m.Run("wait 20");
        Assert.Contains("Hall.unity3d", log);
        Assert.Contains("(host) level loaded: Hall", log);
        Assert.Contains("(host) iTween MoveFrom on Main Camera for 8 s", log);
        Assert.Contains("plays hall", log);
        Assert.Contains("Button: _close_", Host.Screen);

        m.Run("click _close_");
        Assert.False(MuseumController.ViewSettings || MuseumController.SceneLoading);
        // The default of 1 makes the check pass only when 0 was stored.
        Assert.Equal(0, PlayerPrefs.GetInt("FirstRun", 1));

        // Restarting in the same state folder keeps the stored FirstRun.
        m.Start();
        m.Run("wait 20");
        Assert.DoesNotContain("Button: _close_", Host.Screen);
        Assert.False(MuseumController.SceneLoading);
    }

    [Fact]
    public void ANewReleaseShowsTheNoticeWhoseClickOpensTheUpdatePageAndQuits()
    {
        using var m = new TestMuseum(start: false);
        string config = Path.Combine(m.DataPath, "XML", "config.xml");
        // Only the local config's release is changed, so it no longer matches the one the program
        // checks against.
        File.WriteAllText(config, File.ReadAllText(config).Replace("release=\"2.0\"", "release=\"2.1\""));
        m.Start();
        m.Run("wait 20");
        Assert.Contains("GUIText: A new version is available", Host.Screen);
        Assert.Contains("(host) OpenURL http://updates.example/maj.php", m.Run("press GetNewVersionText", "release GetNewVersionText"));
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void WithoutTheConfigFileOrWithABrokenOneTheStartGoesOnAndTheScriptsReact()
    {
        using var m = new TestMuseum(start: false);
        string config = Path.Combine(m.DataPath, "XML", "config.xml");
        File.Delete(config);
        m.Start();
        Assert.Contains("XML CONFIG download failed.", m.Run("wait 3"));
        // Without a config, no level is ever loaded.
        Assert.DoesNotContain("level loaded", m.Log);

        // The truncated XML makes parsing throw, and the exception shows in the log.
        File.WriteAllText(config, "<config><application release=\"2.0");
        m.Start();
        Assert.Contains("XmlException", m.Run("wait 3"));
    }
}
