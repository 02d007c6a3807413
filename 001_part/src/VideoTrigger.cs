/*
 * Streams a looping video onto VideoFaceSupport while the main camera is within DistanceOfLoading,
 * without touching audio. Update starts LoadVideo once per approach, resumes the ready movie on
 * return and pauses it on leaving. QuitScene frees the download and the movie.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class VideoTrigger : MonoBehaviour {
	
	public string VideoUrl="";
	public GameObject VideoFaceSupport;
	public float DistanceOfLoading=1.5f;
	
	private bool VideoEnabled=false;
	private bool VideoReady=false;
	
	private  MovieTexture movieTexture ;

	private WWW www ;
	
    
    void  OnDrawGizmosSelected (){
		if (VideoEnabled){
			Gizmos.color=Color.red;
		}else{
			Gizmos.color =Color.green;
		}
		Gizmos.DrawWireSphere (transform.position,DistanceOfLoading);
	}

	void  Update (){
		
		
		float distance= Vector3.Distance(Camera.main.transform.position , transform.position);
		
		if (distance<=DistanceOfLoading){
			if (VideoReady){
				if (!movieTexture.isPlaying){
					movieTexture.Play();
				}		
			}else{
				// VideoEnabled stays true until the camera leaves, so only one load starts per
				// approach.
				if (!VideoEnabled) StartCoroutine(LoadVideo());	
			}
		}
		
		if (distance > DistanceOfLoading){
			// Clearing the flag lets a load that failed be tried again on the next approach.
			VideoEnabled=false;
			if (VideoReady&&movieTexture.isPlaying) {
				movieTexture.Pause();
			}
		}
	}


	IEnumerator LoadVideo(){
		
		string FullUrl;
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
		if (www.error!=null){
			print("VIDEO download failed. (Incorrect link?) " + FullUrl);
			yield break;
		}
		// The display's collider turns on only once the movie is playing.
		VideoFaceSupport.renderer.material.mainTexture = movieTexture;
		movieTexture.loop=true;
		movieTexture.Play();		
		VideoReady=true;
		VideoFaceSupport.collider.enabled=true;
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
