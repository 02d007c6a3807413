/*
 * Shows this object's texture full screen. DoButton hides the in-world renderer and opens the
 * visitor's floating panel, then OnGUI draws the texture scaled to fit, along with an invisible
 * screen-sized button. A click or Escape restores the renderer and closes the panel.
 */
using UnityEngine;

[System.Serializable]
public class SwithToVideoFS : MonoBehaviour {
	public GUIStyle FullscreenStyle;
	private  bool VfullScreen=false;
	private  GameObject Visitor;


	void Start(){
		Visitor=GameObject.Find("ToKeep/Visitor");
	}

	void  LateUpdate (){
		if (Input.GetKeyDown ("escape") && VfullScreen) {
			QuitFullScreenVideo();
		}
	}

	void  OnGUI (){
		if (VfullScreen){
			if (GUI.Button(new Rect(0,0,Screen.width,Screen.height),string.Empty,FullscreenStyle)){
				QuitFullScreenVideo();
			}
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),renderer.material.mainTexture,ScaleMode.ScaleToFit);
		}
	}


	void  DoButton (){
		if (!VfullScreen){
			Visitor.SendMessage("OpenFloatingPanel",false);
			VfullScreen=true;
			renderer.enabled=false;
		}
	}

	void QuitFullScreenVideo() {
		VfullScreen=false;
		renderer.enabled=true;
		Visitor.SendMessage("CloseFloatingPanel",false);
	}
}
