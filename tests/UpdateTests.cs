using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J8: the catalogue from the data folder, and updates from the server's updates/XML.</summary>
public class UpdateTests
{
    [Fact]
    public void UpToDateThenANewerReleaseWritesBothFilesThenAFailedDownloadSaysSo()
    {
        using var m = new TestMuseum(start: false);
        m.Medias = Path.Combine(m.Dir, "medias");
        TestMuseum.Copy(Path.Combine(TestMuseum.Root, "medias"), m.Medias);
        string served = Path.Combine(m.Medias, "updates", "XML", "config.xml"), data = Path.Combine(m.DataPath, "XML");
        File.WriteAllText(served, File.ReadAllText(served).Replace("127.0.0.1:8642", "127.0.0.1:" + m.Port));
        // The shipped catalogue without the how-to-use entry: that button then opens nothing.
        File.WriteAllLines(Path.Combine(data, "4unity.xml"), File.ReadAllLines(Path.Combine(data, "4unity.xml")).Where(l => !l.Contains("How-to-use")));
        m.Start();
        m.Run("wait 20", "click How to Use...");
        Assert.DoesNotContain("getfiche.php", m.Log);

        var visitor = GameObject.Find("ToKeep/Visitor");
        visitor.SendMessage("ApplicationDatasUpdate");
        m.Run("wait 0.1");
        Assert.Equal("2.0 is up to date.", MuseumController.application_release);

        File.WriteAllText(served, File.ReadAllText(served).Replace("release=\"2.0\"", "release=\"2.1\""));
        visitor.SendMessage("ApplicationDatasUpdate");
        m.Run("wait 0.1", "key space", "screen");
        // The status text is the release field itself, so it keeps the previous status in front.
        Assert.Contains("Label: version 2.0 is up to date. : UPDATED with SUCCESS to version 2.1", Host.Screen);
        Assert.Contains("release=\"2.1\"", File.ReadAllText(Path.Combine(data, "config.xml")));
        Assert.Contains("How-to-use", File.ReadAllText(Path.Combine(data, "4unity.xml")));
        m.Run("click How to Use...");
        Assert.Contains("getfiche.php?ref=How-to-use", m.Log);

        string newer = File.ReadAllText(served).Replace("release=\"2.1\"", "release=\"2.2\"");
        File.Delete(served);
        visitor.SendMessage("ApplicationDatasUpdate");
        m.Run("wait 0.1");
        Assert.Equal(": UPDATE ERROR.", MuseumController.application_release);

        // A newer release whose catalogue cannot be fetched is not saved.
        File.WriteAllText(served, newer);
        File.Delete(Path.Combine(m.Medias, "updates", "XML", "4unity.xml"));
        visitor.SendMessage("ApplicationDatasUpdate");
        m.Run("wait 0.1");
        Assert.Equal(": UPDATE ERROR.", MuseumController.application_release);
        Assert.Contains("release=\"2.1\"", File.ReadAllText(Path.Combine(data, "config.xml")));
    }
}
