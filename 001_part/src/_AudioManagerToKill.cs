/*
 * Crossfades between ambient sounds on two alternating audio channels, picked through three
 * on-screen buttons.
 */
using UnityEngine;

[System.Serializable]
public class _AudioManagerToKill : MonoBehaviour{
		public GameObject[] AudioChannels;
		public AudioClip[] Ambiances;
		public float AudioFadeTime=4.2f;
		
		private AudioClip CurrentSound;
		private GameObject CurrentChannel;
		private GameObject NewChannel;
		
		void  OnGUI (){
			if (GUI.Button(new Rect(10,10,100,20),"Ambiance 1")){
				PlayAudio(0);
			}
			if (GUI.Button(new Rect(10,40,100,20),"Ambiance 2")){
				PlayAudio(1);            
			}
			if (GUI.Button(new Rect(10,70,100,20),"Ambiance 3")){
				PlayAudio(2);            
			}
		}
		
		void  PlayAudio (object sound  ){
			// The first call, with no current channel, picks AudioChannels[0]; later calls
			// alternate 1, 0, 1. At least two channels are needed.
			if (CurrentChannel==AudioChannels[0])
				 NewChannel=AudioChannels[1];
			else
				NewChannel=AudioChannels[0];
				
			// sound must be a boxed int indexing Ambiances; the buttons pass 0 to 2.
			CurrentSound=Ambiances[(int)sound];
			
			Sonorize();
		}
		
		void  Sonorize (){
		   if (CurrentChannel){
				// Both fades last AudioFadeTime; the new clip starts right away at its channel's
				// current volume.
				iTween.AudioTo(CurrentChannel, iTween.Hash("volume",0,"time",AudioFadeTime,"easetype","easeOutSine"));
	       }
			
		    iTween.AudioTo(NewChannel, iTween.Hash("volume",1.0f,"time",AudioFadeTime,"easetype","easeInOutSine"));

		    	
		    CurrentChannel=NewChannel;
			CurrentChannel.audio.clip=CurrentSound;
			CurrentChannel.audio.Play();
			
			
		}
}
