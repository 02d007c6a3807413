/*
 * Plays a movie file into a Unity texture through a native plugin. Start creates an ARGB32
 * texture, attaches it to the object's renderer material or else its GUITexture, and can begin
 * playback at once. mPlay passes the texture's size and native ID to SetMovie; on status 0 the
 * MovieUpdate coroutine pushes frames into that texture until the plugin reports the movie done,
 * then mEnd restarts it when looping. Native resources are released on application quit.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;

public class TexturePlayback : MonoBehaviour {
	
	[DllImport ("UnityQTPlayback")]
	private extern static int SetMovie (string moviePath,  int width, int height, int textureID);

	[DllImport ("UnityQTPlayback")]
	private extern static void UpdateTexture(int textureID);

	[DllImport ("UnityQTPlayback")]
	private extern static void DisposeResources();
	
	[DllImport ("UnityQTPlayback")]
	private extern static void StartMoviePlaying();

	[DllImport ("UnityQTPlayback")]
	private extern static void StopMoviePlaying();

	[DllImport ("UnityQTPlayback")]
	private extern static bool IsMovieDonePlaying();

	public int width = 512;
	public int height = 512;
	public float PlayAtFramerate = 25;
	public string myMovie = "SomeMovie.mov";
	public bool PlayLoop;
	public bool PlayAtStart;
	private int LoopCounter = 0;
	/// <summary>
	/// Seconds waited between texture updates; 0.03 gives roughly 33 updates per second.
	/// </summary>
	private float MovieFramerate = 0.03f;
	

	private Texture2D m_Texture;

	private void OnApplicationQuit () 
	{
		DisposeResources();
		Debug.Log("Exiting, disposed QT stuff");
	}

	void Start() {
	   m_Texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
	   m_Texture.Apply();

	   if (renderer) {
		   renderer.material.mainTexture = m_Texture;
	   }
	   else if (GetComponent(typeof(GUITexture))) {
			GUITexture gui;
			gui = GetComponent(typeof(GUITexture)) as GUITexture;
			gui.texture = m_Texture;
		}
		else {
			Debug.Log("Game object has no renderer or gui texture to assign the generated texture to!");
		}

		// Playback must follow texture creation, because mPlay reads its size and native ID.
		if (PlayAtStart) {
			mPlay();
		}
	}

	void mPlay () {

		int status = SetMovie (myMovie, m_Texture.width, m_Texture.height, m_Texture.GetNativeTextureID ());
		// Any nonzero status is logged and playback never starts.
		if (status != 0) {
			Debug.Log("Error " + status + " from SetMovie()");
		}
		else {
			StartCoroutine ("MovieUpdate");
		}
	} 

	void mEnd () {
		StopCoroutine ("MovieUpdate");
		if (PlayLoop == true) {
			// LoopCounter only numbers restarts for the log.
			LoopCounter++;
			Debug.Log("Starting loop nr: " + LoopCounter);
			mPlay();
		}
	}

	private IEnumerator MovieUpdate () 
	{
		StartMoviePlaying ();
		// Polling before each update stops pushing frames once the plugin reports the end.
		while (!IsMovieDonePlaying ()) {
			UpdateTexture (m_Texture.GetNativeTextureID ());
			yield return new WaitForSeconds (MovieFramerate);
		}
		mEnd ();
	}

}
