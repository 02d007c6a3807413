/*
 * Builds a short scene by hand with World.Make, with Application.dataPath pointed at the shipped
 * data, and checks the tools through Host.Screen, Host.LogLines and object state. Host is reset
 * around each test because its state is global. ExitConfirm is added to a full museum's visitor,
 * so its Cancel closes the floating panel opened first.
 */
using System;
using System.IO;
using MuseumHost;
using UnityEngine;
using Xunit;

/// <summary>J28: the tools, each on its object in a short scene; ExitConfirm on the museum's visitor.</summary>
public class ToolsTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts and ends with a reset Host.
    /// </summary>
    public ToolsTests() => Host.Reset();
    public void Dispose() => Host.Reset();

    [Fact]
    public void TheToolsShowTheirWindowsTogglesAndTheHallsEntry()
    {
        Application.dataPath = Path.Combine(TestMuseum.Root, "Museum_Data");
        var cam = World.Make("Main Camera", null, default, typeof(Camera));
        // The tag lets Camera.main find this camera.
        cam.tag = "MainCamera";
        World.Make("Tools", null, default, typeof(_NewBehaviourScript), typeof(LeakDetector), typeof(_GetNetXML_u3ToKILL),
            typeof(STATIC_Holder), typeof(VeryStreamModLoader), typeof(VeryStreamPanLoader));
        var inset = World.Make("Inset", null, default, typeof(GUITexture), typeof(GUI_PixelInset_fullscreen));
        var debug = World.Make("Destination_DEBUGG");
        // The debug object starts inactive, so each press of f visibly toggles it.
        debug.active = false;
        var fps = World.Make("FPS", null, default, typeof(GUIText), typeof(FPSCounter));
        ((FPSCounter)fps.GetComponent(typeof(FPSCounter))).Destination_DEBUGG = debug;
        var text = World.Make("TextCam", null, default, typeof(Camera));
        var wall = World.Make("WallCam", null, default, typeof(Camera));
        ((bp)wall.AddComponent(typeof(bp))).InterfaceTextTransform = text;

        Host.Run(0.1f);
        Assert.Contains("URL=Hall.unity3d SOUND=hall.ogg", Host.LogLines);
        Assert.Equal(CameraClearFlags.SolidColor, cam.camera.clearFlags);
        Assert.Equal(4000, inset.guiTexture.pixelInset.width);
        Assert.Contains("Window: DETECT LEAKS", Host.Screen);
        // The count is the seven objects made here: Main Camera, Tools, Inset, Destination_DEBUGG
        // (inactive but counted), FPS, TextCam and WallCam.
        Assert.Contains("Label: GameObjects 7", Host.Screen);
        Assert.Contains("Label: WallCAM DEPTH=0 Flg=Skybox", Host.Screen);
        Assert.Contains("Label: MainCAM NAME=Main Camera", Host.Screen);

        // A frame between the two clicks lets the first toggle take effect before the second
        // button is clicked.
        Host.Click("GameObjet True"); Host.Frame();
        Host.Click("Camera True"); Host.Run(0.04f);
        Assert.False(text.active || text.camera.enabled);
        Assert.Contains("Button: GameObjet False", Host.Screen);
        Assert.Contains("Button: Camera False", Host.Screen);

        // Two seconds let the counter show a value once debug is on.
        Host.KeyDown("f"); Host.KeyUp("f"); Host.Run(2);
        Assert.True(debug.active);
        Assert.Contains("GUIText: 50.00", Host.Screen);
        Host.KeyDown("f"); Host.KeyUp("f"); Host.Run(0.04f);
        Assert.False(debug.active);
        // Turning debug off again removes every GUIText line from the screen.
        Assert.DoesNotContain(Host.Screen, l => l.StartsWith("GUIText:"));
    }

    [Fact]
    public void ExitConfirmCancelClosesTheFloatingPanelAndQuitQuits()
    {
        using var m = new TestMuseum();
        m.Run("wait 20", "click _close_");
        var visitor = GameObject.Find("ToKeep/Visitor");
        // The panel is opened first, so Cancel must also close it: SceneLoading is false again and
        // mouse look is back on.
        visitor.SendMessage("OpenFloatingPanel", false);
        var exit = (ExitConfirm)visitor.AddComponent(typeof(ExitConfirm));
        Assert.Contains("Window: Quit Museum", m.Run("wait 0.1", "screen"));
        m.Run("click Cancel");
        Assert.False(MuseumController.SceneLoading || exit.enabled);
        Assert.True(GameObject.Find("ToKeep/Visitor/FPC").GetComponent<JS_MouseLook_WhenMouseDown>().enabled);
        Assert.DoesNotContain("Quit Museum", m.Run("wait 0.1", "screen"));
        // Re-enabling the component shows the window again, so Quit can be clicked.
        exit.enabled = true;
        m.Run("wait 0.1", "click Quit");
        Assert.True(Host.QuitRequested);
    }
}
