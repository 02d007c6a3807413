/*
 * Makes this object follow the visitor's FPC each frame, copying its world rotation and position.
 */
using UnityEngine;

[System.Serializable]
public class RotateRelative  : MonoBehaviour {

	 Transform objectReference;
 	
	void  Start (){
		 
		objectReference = GameObject.Find("ToKeep/Visitor/FPC").transform;
	}
	
	void  Update (){
		 transform.eulerAngles=objectReference.eulerAngles ;
		 transform.position=objectReference.position; 
	}

}
