/*
 * Scrolls this object's texture diagonally. On click, it works out which of twelve slots across
 * the scrolled texture was hit and asks VideoScreen to load that numbered video.
 */
using UnityEngine;

[System.Serializable]
public class TextureScroller  : MonoBehaviour {
	public float ScrollSpeedX;
    public float ScrollSpeedY;
    public GameObject  VideoScreen;
	private  float currentScrollX;
	private  float currentScrollY;	
	private  float nextTime;
	private  float LastClick;
	
	public  TextureScroller (){
		ScrollSpeedX = 0.005f;
		ScrollSpeedY = 0.005f;
	}

	
	void  Update (){
		if (!(Time.time <= nextTime)){
			nextTime += ScrollSpeedX;
			currentScrollX += ScrollSpeedX % 1f;
			currentScrollY += ScrollSpeedY %1f;
			renderer.material.mainTextureOffset=new Vector2(currentScrollX,currentScrollY);		
		}
	}
	
	void  DoButton (){
		 RaycastHit Charaycast= new RaycastHit();

		 if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition),out Charaycast)){
		     // Adds the scroll offset to the hit u coordinate and maps it to 1..12: u 0.3 with
		     // offset 0.1 gives ceil(4.8)=5, while a product of exactly 0 or 12 gives 0, which
		     // becomes 12 below.
		     int ClosestScreen=Mathf.CeilToInt((Charaycast.textureCoord.x+currentScrollX)*12)%12; 
		     if (ClosestScreen==0) ClosestScreen=12;
		     VideoScreen.SendMessage("LoadVideo",ClosestScreen);
		 }
	}

}
