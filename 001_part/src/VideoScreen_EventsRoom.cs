/*
 * Plays one of several looping videos on an events-room screen, chosen by number through
 * LoadVideo, and lets the visitor view it full screen by clicking. Loading turns the FPC toward
 * the screen and replaces any earlier movie. Escape or a click on the full-screen overlay returns
 * to the in-world view.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class VideoScreen_EventsRoom  : MonoBehaviour {
	public string[] Urls;
	public GUIStyle FullscreenStyle;
	private  GameObject FPC;
	private  GameObject Visitor; 
	private  MovieTexture  movieTexture = null;
	
	private  WWW www = null;
	private  bool VfullScreen=false;
	
	void  Start (){
		FPC=GameObject.Find("ToKeep/Visitor/FPC");
		Visitor=GameObject.Find("ToKeep/Visitor");	
	}

	/// <summary>
	/// videoNumber arrives boxed through SendMessage and must hold an int counted from 1.
	/// </summary>
	IEnumerator LoadVideo( object videoNumber  ){     
		collider.enabled=false;
		if (www!=null){www.Dispose();www=null;}
		
		if (movieTexture){
		    movieTexture.Stop();
	        Destroy(movieTexture.audioClip);
		    Destroy (movieTexture);
			movieTexture  = null;
		}
		
        renderer.enabled=true;
        // Any turn still running is stopped before a new one, about the y axis toward the screen
        // over three seconds.
        iTween.Stop("LookTo");
		iTween.LookTo (FPC,iTween.Hash("looktarget",transform.position,"axis","y","time",3.0f));
		
		string VideoUrl;		
		if (MuseumController.HighQuality) {
			// Number 5 reads Urls[4]; the folder depends on HighQuality.
			VideoUrl=MuseumController.mediasfolder+"videos_hq/"+Urls[((int)videoNumber)-1];
		}else{
			VideoUrl=MuseumController.mediasfolder+"videos/"+Urls[((int)videoNumber)-1];
		}
			
        www=new WWW(VideoUrl);
		movieTexture=www.movie;
		while (!movieTexture.isReadyToPlay) yield return null;
		collider.enabled=true;
		renderer.material.mainTexture = movieTexture;
		movieTexture.loop=true;
		audio.clip = movieTexture.audioClip;
		movieTexture.Play();
		audio.Play();

	}

	void  LateUpdate (){
		if (Input.GetKeyDown ("escape") && VfullScreen) {
			StartCoroutine(QuitFullScreenVideo());
		}
	}
	
	void  OnGUI (){
		if (VfullScreen && movieTexture){
			if (GUI.Button(new Rect(0,0,Screen.width,Screen.height),string.Empty,FullscreenStyle)){
				StartCoroutine(QuitFullScreenVideo());
			}			
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),movieTexture as Texture,ScaleMode.ScaleToFit);
		}
	}
	
    IEnumerator QuitFullScreenVideo() {
		VfullScreen=false;
		renderer.enabled=true;		 
		yield return null;
		// The panel is closed one frame after the renderer is shown again.
		Visitor.SendMessage("CloseFloatingPanel",false);
	}
	
	void  DoButton (){
		if (movieTexture && !VfullScreen){
			VfullScreen=true;
			renderer.enabled=false;
			Visitor.SendMessage("OpenFloatingPanel",false);
		}
	}

	void  QuitScene (){
	     if (www!=null){www.Dispose();www=null;}
		 if (movieTexture){		     
		    movieTexture.Stop();
	        Destroy(movieTexture.audioClip);
		    Destroy (movieTexture);
			movieTexture =null;
			// The component removes itself only when a movie existed.
			Destroy(this);
		 }
	}
}
