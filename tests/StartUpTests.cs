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
        Assert.Equal(0, PlayerPrefs.GetInt("FirstRun", 1));

        m.Start();
        m.Run("wait 20");
        Assert.DoesNotContain("Button: _close_", Host.Screen);
        Assert.False(MuseumController.SceneLoading);
    }

    [Fact]
    public void WithoutTheConfigFileTheStartPrintsItsFailureLine()
    {
        using var m = new TestMuseum(start: false);
        File.Delete(Path.Combine(m.DataPath, "XML", "config.xml"));
        m.Start();
        Assert.Contains("XML CONFIG download failed.", m.Run("wait 3"));
        Assert.DoesNotContain("level loaded", m.Log);
    }
}
