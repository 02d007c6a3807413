/*
 * Draws a draggable debug window that counts loaded objects of several Unity types and reports the
 * cache size. OnGUI opens window 3 and keeps the rect it returns, so drags persist. DoMyWindow
 * queries Resources.FindObjectsOfTypeAll for each type on every GUI pass.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class LeakDetector : MonoBehaviour
{
    private Rect windowRect;
    public LeakDetector()
    {
        windowRect = new Rect(20, 20, 140, 248);
    }

    public virtual void OnGUI()
    {
        // The lambda drops the window ID because DoMyWindow takes none.
        windowRect = GUI.Window(3, windowRect, windowID => DoMyWindow(), "DETECT LEAKS");
    }

    public virtual void DoMyWindow()
    {
        // FindObjectsOfTypeAll also returns assets and inactive objects, so these totals cover
        // everything in memory, not just the scene.
        GUILayout.Label(string.Concat(new object[] { "All ", Resources.FindObjectsOfTypeAll(typeof(UnityEngine.Object)).Length }), new GUILayoutOption[0]);
        GUILayout.Label(string.Concat(new object[] { "Textures ", Resources.FindObjectsOfTypeAll(typeof(Texture)).Length }), new GUILayoutOption[0]);
        GUILayout.Label(string.Concat(new object[] { "MovieTextures ", Resources.FindObjectsOfTypeAll(typeof(MovieTexture)).Length }), new GUILayoutOption[0]);
        GUILayout.Label(string.Concat(new object[] { "AudioClips ", Resources.FindObjectsOfTypeAll(typeof(AudioClip)).Length }), new GUILayoutOption[0]);
        GUILayout.Label(string.Concat(new object[] { "Meshes ", Resources.FindObjectsOfTypeAll(typeof(Mesh)).Length }), new GUILayoutOption[0]);
        GUILayout.Label(string.Concat(new object[] { "Materials ", Resources.FindObjectsOfTypeAll(typeof(Material)).Length }), new GUILayoutOption[0]);
        GUILayout.Label(string.Concat(new object[] { "GameObjects ", Resources.FindObjectsOfTypeAll(typeof(GameObject)).Length }), new GUILayoutOption[0]);
        GUILayout.Label(string.Concat(new object[] { "Components ", Resources.FindObjectsOfTypeAll(typeof(Component)).Length }), new GUILayoutOption[0]);
        // Same rounding as the bundle loader's cache report: occupied bytes over 1048576, kept to
        // five decimals.
        GUILayout.Label(string.Concat(new object[] { "CACHE ", Mathf.Round(Caching.spaceOccupied / 1048576f * 100000f) / 100000, "Mo" }), new GUILayoutOption[0]);
        // A screen-sized drag area covers the whole window, so it can be dragged from any point
        // not taken by a label.
        GUI.DragWindow(new Rect(0, 0, Screen.width, Screen.height));
    }
}
