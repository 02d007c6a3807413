/*
 * Shows a full-screen quit window while enabled, redrawn on every GUI pass. Cancel closes it by
 * disabling this component, first telling the object to close its floating panel unless the
 * mediatheque is active. Quit ends the application.
 */
using System;
using UnityEngine;

[Serializable]
public class ExitConfirm : MonoBehaviour
{
    public GameObject FPC;

    public Camera StandardCamera;

    private Rect windowRect;

    public ExitConfirm()
    {
        // Screen size is read once at construction, so the window keeps that size afterwards.
        windowRect = new Rect(0, 0, Screen.width, Screen.height);
    }

    public virtual void OnGUI()
    {
        windowRect = GUI.Window(727, windowRect, DoMyWindow, "Quit Museum");
    }

    public virtual void DoMyWindow(int windowID)
    {
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        if (GUILayout.Button("Cancel", new GUILayoutOption[0]))
        {
            if (!MuseumController.MediathequeActive)
            {
                gameObject.SendMessage("CloseFloatingPanel", false);
            }
            // Disabling the component stops OnGUI, and that is what removes the window.
            enabled = false;
        }
        if (GUILayout.Button("Quit", new GUILayoutOption[0]))
        {
            Application.Quit();
        }
        GUILayout.EndHorizontal();
        if (GUI.Button(windowRect, string.Empty))
        {
            MonoBehaviour.print("GROS BUTTON");
        }
    }
}
