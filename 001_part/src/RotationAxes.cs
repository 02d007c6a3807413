using System;

/// <summary>Which mouse axes JS_MouseLook_WhenMouseDown turns the view by.</summary>
[Serializable]
public enum RotationAxes { MouseXAndY = 0, MouseX = 1, MouseY = 2 }
