/*
 * Plays a single non-looping video on this screen after the play button sends LoadVideo, and shows
 * it full screen on click. LoadVideo frees any previous movie, streams the file and plays it with
 * sound. LateUpdate watches for the movie stopping, then restores the original texture, re-enables
 * the play button and fades ambient audio back in.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class VideoMaisonMeldevex  : MonoBehaviour {
	public string Url;
	public GUIStyle FullscreenStyle;
	private  GameObject FPC;
	private  GameObject Visitor;
	private  MovieTexture  movieTexture = null;
	private bool VideoReady=false;
	private  WWW www = null;
	private  bool VfullScreen=false;
	private  GameObject PlayButton ;
	private  Texture2D Org_texture;
	
	void  Start (){
		FPC=GameObject.Find("ToKeep/Visitor/FPC");
		Visitor=GameObject.Find("ToKeep/Visitor");
		PlayButton=GameObject.Find("Video/btnPlay");
		// Captured before any video replaces the material's texture, so the end-of-movie reset can
		// put it back.
		Org_texture=(Texture2D)renderer.material.mainTexture;
	}

	IEnumerator LoadVideo(){         
		// The screen takes no clicks, and so offers no full screen, until the new movie is ready.
		collider.enabled=false;
		if (www!=null){www.Dispose();www=null;}
		
		if (movieTexture){
		    movieTexture.Stop();
	        Destroy(movieTexture.audioClip);
		    Destroy (movieTexture);
			movieTexture  = null;
		}
		
        renderer.enabled=true;
		
		
		 
		string VideoUrl;		
		if (MuseumController.HighQuality) {
			VideoUrl=MuseumController.mediasfolder+"videos_hq/"+Url;
		}else{
			VideoUrl=MuseumController.mediasfolder+"videos/"+Url;
		}
			
        www=new WWW(VideoUrl);
		movieTexture=www.movie;
		while (!movieTexture.isReadyToPlay) yield return null;
		collider.enabled=true;
		renderer.material.mainTexture = movieTexture;
		// Without looping the movie stops at its end, which LateUpdate treats as finished.
		movieTexture.loop=false;
		audio.clip = movieTexture.audioClip;
		movieTexture.Play();		 
		VideoReady=true;
		audio.Play();

	}

	void  LateUpdate (){
		if (Input.GetKeyDown ("escape") && VfullScreen) {
			StartCoroutine(QuitFullScreenVideo());
		}
		
        // VideoReady is cleared first so this reset runs once per playback.
        if( VideoReady && !movieTexture.isPlaying) { //-End of Movie
        	VideoReady=false;
        	VfullScreen=false;
        	collider.enabled=false;
        	renderer.enabled=true;
        	Visitor.SendMessage("CloseFloatingPanel",false);
 			renderer.material.mainTexture=Org_texture;
        	PlayButton.collider.enabled=true;
        	Visitor.SendMessage("AudioFadeIN");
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
		// The panel is closed one frame after the flag clears and the renderer returns.
		Visitor.SendMessage("CloseFloatingPanel",false);
	}
	
	void  DoButton (){
		// Full screen is offered only once a movie exists and the view is not already full screen.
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
			Destroy(this);
		 }
	}
}
