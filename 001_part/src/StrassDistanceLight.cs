/*
 * Sets the flare's brightness to the inverse of its distance from tr, e.g. 0.5 at two units.
 */
using UnityEngine;

[System.Serializable]
public class StrassDistanceLight : MonoBehaviour {
 	
	public LensFlare  lf ;
	public Transform tr;
	
	void  Update (){
		 lf.brightness=1/Vector3.Distance(lf.transform.position , tr.position);
	}

}
