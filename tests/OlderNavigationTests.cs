/*
 * Tests the older navigation scripts and the mouse look, each on its own object in a small scene
 * the constructor builds. xUnit constructs the class anew for each test, and Dispose resets the
 * host. Aim projects a world point to the screen and moves the mouse there, Press holds the button
 * for a given time to tell short clicks from long presses, and Box adds colliders such as walls
 * tagged Closed. At reads the visitor's world position for the checks.
 */
using System;
using System.Linq;
using MuseumHost;
using UnityEngine;
using Xunit;

/// <summary>J26, J27: the older navigation scripts and the mouse look, each on its object in a short
/// scene: a floor with its top at y 1, a visitor 20 units back with its first person controller
/// and the main camera looking along z.</summary>
public class OlderNavigationTests : IDisposable
{
    /// <summary>
    /// New for every test, since xUnit constructs the class once per fact.
    /// </summary>
    readonly GameObject floor, visitor, fpc, cam, label;

    public OlderNavigationTests()
    {
        Host.Reset();
        // Centred at y 0.9 with height 0.2, the floor's top is at y 1.
        floor = World.Floor("Floor", new Vector3(0, 0.9f, 0), new Vector3(60, 0.2f, 60));
        // 3.064758 is the height walks keep above the floor top, so walks end at y 1 + 3.064758 =
        // 4.064758.
        visitor = World.Make("Visitor", null, new Vector3(0, 3.064758f, -20));
        fpc = World.Make("First Person Controller", visitor.transform, new Vector3(0, 4, -20));
        cam = World.Make("Main Camera", fpc.transform, new Vector3(0, 5, -20), typeof(Camera));
        cam.tag = "MainCamera";
        label = World.Make("Label", null, default, typeof(GUIText));
    }

    public void Dispose() => Host.Reset();

    /// <summary>
    /// The frame after the move lets the scripts read the new pointer.
    /// </summary>
    static void Aim(Vector3 p) { var s = Camera.main.WorldToScreenPoint(p); Host.MoveMouse(s.x, s.y); Host.Frame(); }
    /// <summary>
    /// Holds the button for hold seconds, then releases and runs one frame; these tests use 0.02 s
    /// as a short click and 0.5 s as a long press.
    /// </summary>
    static void Press(float hold) { Host.MouseDown(); Host.Run(hold); Host.MouseUp(); Host.Frame(); }
    static GameObject Box(string name, Vector3 at, Vector3 size, string tag = "Untagged")
    {
        var g = World.Make(name, null, at, typeof(BoxCollider));
        g.transform.localScale = size; g.tag = tag;
        return g;
    }
    Vector3 At => visitor.transform.position;

    /// <summary>
    /// A unit box at (6,2,0) whose waypoint is bound to the visitor.
    /// </summary>
    GameObject Marker()
    {
        var marker = Box("Marker", new Vector3(6, 2, 0), Vector3.one);
        ((Waypoint)marker.AddComponent(typeof(Waypoint))).Visitor = visitor;
        Host.Frame(); // Start: no point marked yet
        return marker;
    }

    DestinationMover Mover()
    {
        var d = (DestinationMover)visitor.AddComponent(typeof(DestinationMover));
        d.FirstPersonController = fpc; d.GUIDestinationDebuger = label;
        // The arrow starts hidden; the mover shows it and turns it toward the aimed point.
        d.DestinationArrow = World.Make("Arrow", null, new Vector3(0, 2, -15), typeof(MeshFilter), typeof(MeshRenderer));
        d.DestinationArrow.renderer.enabled = false;
        return d;
    }

    [Fact]
    public void AWaypointUnderTheCursorIsMarkedAndAShortClickTurnsAndGlidesTheVisitorThereUntilANewClick()
    {
        var marker = Marker();
        Aim(marker.transform.position);
        // Hovering makes this marker the static next navigation point.
        Assert.Equal(marker, Waypoint.NextNavigationPoint);
        Press(0.02f);
        // A short click shrinks the marker to half scale while the walk runs.
        Assert.Equal(0.5f, marker.transform.localScale.x);
        Host.Run(2);
        Aim(marker.transform.position);
        // A second short click during the walk halts it: x stays between 1 and 5 and the marker
        // returns to full size.
        Press(0.02f);
        float x = At.x;
        Host.Run(2);
        Assert.InRange(x, 1, 5);
        Assert.Equal(x, At.x);
        Assert.Equal(1, marker.transform.localScale.x);

        Aim(marker.transform.position);
        // A third click runs to the end: the visitor reaches x 6 and z 0 facing +x, and completion
        // is logged.
        Press(0.02f);
        Host.Run(10);
        Assert.Equal(6, At.x, 3);
        Assert.Equal(0, At.z, 3);
        Assert.True(fpc.transform.forward.x > 0.1f);
        Assert.Contains("Visitor displacement done", Host.LogLines);
        Assert.Equal(1, marker.transform.localScale.x);
        // Moving the pointer to the screen's bottom edge, off the marker, clears the marked point.
        Host.MoveMouse(512, 760); Host.Frame();
        Assert.Null(Waypoint.NextNavigationPoint);
    }

    [Fact]
    public void AShortClickOnTheSurfaceGlidesTheVisitorToThePointOnTheFloor()
    {
        ((ItweenMoveTo)floor.AddComponent(typeof(ItweenMoveTo))).Visitor = visitor;
        // Aiming at (4,1,-10) on the floor top; the visitor ends there at height 4.064758.
        Aim(new Vector3(4, 1, -10));
        Press(0.02f);
        Host.Run(4);
        Assert.Equal(4, At.x, 3);
        Assert.Equal(-10, At.z, 3);
        Assert.Equal(4.064758f, At.y, 4);
        Assert.True(fpc.transform.forward.x > 0.1f);
        Assert.Contains("# of iteweens 0", Host.LogLines);
    }

    [Fact]
    public void AHeldClickWalksTowardThePointAndTheLabelShowsTheTweensAndTheFocus()
    {
        // While the button is held the label shows one tween and the sonar focus, and the visitor
        // walks toward the point.
        var c = (ClickMoveController)visitor.AddComponent(typeof(ClickMoveController));
        c.FirstPersonController = fpc; c.GUIDestinationDebuger = label;
        Box("Wall", new Vector3(0, 5, 30), new Vector3(60, 10, 1), "Closed");
        Aim(new Vector3(3, 1, 0));
        Host.MouseDown(); Host.Run(1);
        Assert.Equal("1 ACTIVE TWEEN(S) ----- FOCUS : SONAR", label.guiText.text);
        // After one second the visitor has left z -20 but not passed -10.
        Assert.InRange(At.z, -19.5f, -10);
        Assert.True(At.x > 0.01f && fpc.transform.forward.x > 0.01f);
        Assert.Equal(4.064758f, At.y, 4);
        Host.MouseUp(); Host.Frame();
        // Aiming at the wall tagged Closed switches the focus to dead end.
        Aim(new Vector3(0, 5, 29.5f));
        float z = At.z;
        Host.MouseDown(); Host.Frame();
        Assert.EndsWith("FOCUS : DEAD END", label.guiText.text);
        Host.Frame();
        Assert.InRange(At.z, z, z + 1); // walking for the wall's distance, not there at once
    }

    [Fact]
    public void TheArrowFollowsThePointAndAShortClickTurnsAndWalksThereUntilAWallIsNear()
    {
        var d = Mover();
        Box("Wall", new Vector3(0, 5, 10), new Vector3(60, 10, 1), "Closed");
        Aim(new Vector3(0, 6, 9.5f));
        // The label names what lies under the pointer: the wall's Closed tag, then Sonar on the
        // floor.
        Assert.Equal("Closed", label.guiText.text);
        Aim(new Vector3(3, 1, 8));
        Assert.Equal("Sonar", label.guiText.text);
        Assert.True(d.DestinationArrow.renderer.enabled);
        // The arrow faces from its own spot (0,2,-15) to (3,1,8) with height dropped: (3,0,23)
        // normalized.
        Assert.True((d.DestinationArrow.transform.forward - new Vector3(3, 0, 23).normalized).magnitude < 1e-3f);
        Press(0.02f);
        Host.Run(6);
        // The walk halts and logs HALT while the wall centred at z 10 is near, 2.5 to 4 units
        // before it.
        Assert.Contains(Host.LogLines, l => l.StartsWith("HALT"));
        Assert.InRange(At.z, 6, 7.5f);
        Assert.True(fpc.transform.forward.x > 0.05f);
    }

    [Fact]
    public void AShortClickWalksForTheDistanceOverTheSpeed()
    {
        var d = Mover();
        var to = new Vector3(0, 1, -12);
        // The expected time is the camera's distance to the point over the mover's speed; halfway
        // the visitor is still short of -13, and at the end it stands at -12.
        float time = Vector3.Distance(cam.transform.position, to) / d.Speed;
        Aim(to);
        Press(0.02f);
        Host.Run(time / 2);
        Assert.True(At.z < -13);
        Host.Run(time / 2);
        Assert.Equal(-12, At.z, 3);

        // A closed surface with no zoomable object near: the walk takes its distance over the speed too.
        Box("Wall", new Vector3(0, 5, 30), new Vector3(60, 10, 1), "Closed");
        Aim(new Vector3(0, 6, 29.5f));
        Press(0.02f);
        Host.Run(1);
        // After one second of that walk the visitor has moved but stays short of z 0.
        Assert.InRange(At.z, -11.9f, 0);
    }

    [Fact]
    public void APressLongerThanAShortClickStartsNoWalk()
    {
        // Marker, floor script and mover all listen at once, so none of them may start on a long
        // press.
        var marker = Marker();
        ((ItweenMoveTo)floor.AddComponent(typeof(ItweenMoveTo))).Visitor = visitor;
        Mover();
        Aim(marker.transform.position);
        // Two half-second presses, on the marker and on the floor, log no MoveTo and leave z at
        // -20.
        Press(0.5f);
        Aim(new Vector3(0, 1, -12));
        Press(0.5f);
        Assert.DoesNotContain(Host.LogLines, l => l.StartsWith("(host) iTween MoveTo"));
        Assert.Equal(-20, At.z);
        // A short click at that floor point then starts two MoveTo tweens on the visitor, so more
        // than one script answers it.
        Press(0.02f);
        Assert.Equal(2, Host.LogLines.Count(l => l.StartsWith("(host) iTween MoveTo on Visitor")));
    }

    static void Drag(float dx, float dy, int frames)
    {
        Host.MouseDown();
        // Each frame moves the pointer by (dx, dy) from where it is, so it travels frames times
        // (dx, dy) in all.
        for (int i = 0; i < frames; i++) { var m = Input.mousePosition; Host.MoveMouse(m.x + dx, m.y + dy); Host.Frame(); }
        Host.MouseUp(); Host.Frame();
    }

    [Fact]
    public void DraggingTurnsTheViewInEachAxisModeWithThePitchClampedToItsLimits()
    {
        // Three looks, one for each axis mode, on bare objects at the origin.
        var t = new[] { RotationAxes.MouseXAndY, RotationAxes.MouseX, RotationAxes.MouseY }.Select(a =>
        {
            var look = (JS_MouseLook_WhenMouseDown)World.Make(a.ToString()).AddComponent(typeof(JS_MouseLook_WhenMouseDown));
            look.axes = a;
            return look.transform;
        }).ToArray();
        // Euler angles come back in 0 to 360; this maps 300 to -60 so the pitch limits read as
        // signed.
        float Signed(float a) => a > 180 ? a - 360 : a;
        float Yaw(int i) => Signed(t[i].localEulerAngles.y);
        float Pitch(int i) => Signed(t[i].localEulerAngles.x);

        // Ten frames of (2,100): pitch stops at its -60 limit in both modes that pitch, yaw
        // reaches 30 in the both-axes mode and 1 to 10 in the X mode, and each single-axis mode
        // leaves its other angle at 0.
        Drag(2, 100, 10);
        Assert.Equal(30, Yaw(0), 2);
        Assert.Equal(-60, Pitch(0), 2);
        Assert.InRange(Yaw(1), 1, 10);
        Assert.Equal(0, Pitch(1), 2);
        Assert.Equal(0, Yaw(2), 2);
        Assert.Equal(-60, Pitch(2), 2);
        // Dragging 2000 pixels down swings pitch past zero to its +60 limit, while yaw stays at
        // 30.
        Drag(0, -100, 20);
        Assert.Equal(30, Yaw(0), 2);
        Assert.Equal(60, Pitch(0), 2);
        Assert.Equal(60, Pitch(2), 2);
    }
}
