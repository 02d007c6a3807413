/*
 * Streams a video onto VideoFaceSupport when the main camera comes within DistanceOfLoading,
 * swapping the visitor's ambient audio for the video's sound. LateUpdate starts LoadVideo once per
 * approach, resumes a paused video on return and pauses it on leaving. QuitScene frees the
 * download and the movie.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class VideoAudioTrigger  : MonoBehaviour {
	
	public string VideoUrl="";
	public GameObject VideoFaceSupport;
	public float DistanceOfLoading=1.5f;
	
	private bool VideoEnabled=false;
	private bool VideoReady=false;
	
	private  MovieTexture movieTexture ;
	private  GameObject Visitor;
	private WWW www ;
	
	void Start(){
		Visitor=GameObject.Find("ToKeep/Visitor");
	}
    
    /// <summary>
    /// In the editor the load radius shows red after a load has started in range and green
    /// otherwise.
    /// </summary>
    void  OnDrawGizmosSelected (){
		if (VideoEnabled){
			Gizmos.color=Color.red;
		}else{
			Gizmos.color =Color.green;
		}
		Gizmos.DrawWireSphere (transform.position,DistanceOfLoading);
	}

	void  LateUpdate (){
		if (!Camera.main) {
			return;
		}
		float distance= Vector3.Distance(Camera.main.transform.position , transform.position);
		
		// Nothing starts while MuseumController reports a scene loading.
		if (distance<=DistanceOfLoading && MuseumController.SceneLoading==false ){
			if (VideoReady){
				if (!movieTexture.isPlaying){
					VideoFaceSupport.collider.enabled=true;
					Visitor.SendMessage("AudioFadeOUT");
					movieTexture.Play();
				}		
			}else{
				// VideoEnabled stays set until the camera leaves, so a slow or failed load is not
				// restarted each frame.
				if (!VideoEnabled) StartCoroutine(LoadVideo());	
			}
		}
		
		if (distance > DistanceOfLoading){
			VideoEnabled=false;
			if (VideoReady&&movieTexture.isPlaying) {
				VideoFaceSupport.collider.enabled=false;
				Visitor.SendMessage("AudioFadeIN");
				movieTexture.Pause();
			}
		}
	}


	IEnumerator LoadVideo(){
		
		string FullUrl;
		// With mediasfolder "m/" and VideoUrl "a.ogv" this gives "m/videos_hq/a.ogv" in high
		// quality, else "m/videos/a.ogv".
		if (MuseumController.HighQuality) {
			FullUrl=MuseumController.mediasfolder+"videos_hq/"+VideoUrl;
		}else{
			FullUrl=MuseumController.mediasfolder+"videos/"+VideoUrl;
		}
		
		 
		VideoEnabled=true;
		// A load started again before the last one was ready frees that one first.
		if (www!=null) www.Dispose();
		if (movieTexture) Destroy(movieTexture);
			
        www=new WWW(FullUrl);
		movieTexture=www.movie;
		while (!movieTexture.isReadyToPlay && www.error==null) yield return null;
		// On error VideoReady stays false, so the load is tried again only after the camera leaves
		// range and comes back.
		if (www.error!=null){
			print("VIDEO download failed. (Incorrect link?) " + FullUrl);
			yield break;
		}
		Visitor.SendMessage("AudioFadeOUT");
		VideoFaceSupport.renderer.material.mainTexture = movieTexture;
		movieTexture.loop=true;
		VideoFaceSupport.audio.clip = movieTexture.audioClip;
		movieTexture.Play();		
		VideoReady=true;
		VideoFaceSupport.audio.Play();
		VideoFaceSupport.collider.enabled=true;
	}
	
	void PauseVideoInScene(){
		if( VideoReady && movieTexture.isPlaying) movieTexture.Pause();  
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
