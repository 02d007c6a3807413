/*
 * Makes child lens flares twinkle: each frame one randomly chosen flare gets a random brightness
 * from 0 to 1.5.
 */
using UnityEngine;

[System.Serializable]
public class StrassFlashLight : MonoBehaviour {
   
	 Component[] strass = null;
	
	void  Start (){
		strass = GetComponentsInChildren(typeof(LensFlare)) ;
	}
	
	void  Update (){
		((LensFlare)strass [Random.Range(0,strass.Length)]).brightness=Random.Range(0f,1.5f);
	}

}
