/*
 * A click on this play button disables its own collider, asks Video/VideoScreen to load its video
 * and fades ambient audio out.
 */
using UnityEngine;

[System.Serializable]
public class VideoMaisonV_btnPLAY  : MonoBehaviour {
	 GameObject VideoScreen ;
	 GameObject Visitor; 

	
	void  Start (){
		VideoScreen=GameObject.Find("Video/VideoScreen");
		Visitor=GameObject.Find("ToKeep/Visitor");
	}

	void  DoButton (){
		collider.enabled=false;
		VideoScreen.SendMessage("LoadVideo");
		Visitor.SendMessage("AudioFadeOUT");
	}
}
