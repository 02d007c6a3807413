/*
 * When a level finishes loading, moves the persistent visitor to the spawn point for the scene it
 * came from, resets its body and camera orientation, then asks it to settle on the ground and fade
 * the screen in.
 */
using UnityEngine;

[System.Serializable]
public class PlaceVisitor  : MonoBehaviour {
	void  OnLevelWasLoaded ( int  level  ){
		GameObject  iPlayer = GameObject.Find("ToKeep/Visitor");
		string  iCome=MuseumController.ComeForm;               
               
        // Arriving from "Intro" leaves the position unchanged; any other value, e.g. "Hall", needs
        // an object named PositionFrom_Hall in the loaded scene.
        if(iCome!="Intro"){
		   
	       Transform 	target=GameObject.Find("PositionFrom_"+iCome).transform;   
	       iPlayer.transform.position=target.position;
		   iPlayer.transform.rotation=target.rotation;         
        }
		
		GameObject  FPC =GameObject.Find("ToKeep/Visitor/FPC");
		FPC.transform.localRotation=Quaternion.identity;
		FPC.transform.localPosition=new Vector3(0,-1,0);
		Camera.main.transform.localRotation=Quaternion.identity;
		((JS_MouseLook_WhenMouseDown)Camera.main.GetComponent("JS_MouseLook_WhenMouseDown")).rotationY=0;
		iPlayer.SendMessage("PlaceOnGround");    
		iPlayer.SendMessage("ScreenFadeIN");

	}

}
