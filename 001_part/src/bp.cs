/*
 * Debug panel that toggles the linked text object and its camera, and shows depth and clear flags
 * of this object's camera and that camera, plus the main camera's name.
 */
using UnityEngine;



[System.Serializable]
public class bp : MonoBehaviour
{
	public GameObject InterfaceTextTransform;
	public void OnGUI ()
	{
		if (GUILayout.Button ("GameObjet " + InterfaceTextTransform.active))
			InterfaceTextTransform.active = !InterfaceTextTransform.active;
		Camera text_camera=InterfaceTextTransform.camera;
		if (GUILayout.Button("Camera "+text_camera.enabled))
			text_camera.enabled=!text_camera.enabled;
		Camera my_camera=this.camera;
		GUILayout.Label("WallCAM DEPTH="+my_camera.depth+"  Flg="+my_camera.clearFlags);
		GUILayout.Label("TextCAM DEPTH="+text_camera.depth+"  Flg="+text_camera.clearFlags);
		GUILayout.Label("MainCAM NAME="+Camera.main.name);
	}
}
