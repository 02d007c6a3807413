/*
 * Drives a virtual museum's halls and the player settings around them. Start reads saved
 * preferences and the config XML, then loads the first hall. StartDownload sets the static
 * SceneLoading lock, fades the screen to black and then runs DoDownload. DoDownload quits the
 * outgoing hall, unloads the old asset bundle, fetches the new one, loads its level and starts a
 * cross-faded soundtrack on one of two alternating audio channels. The space key toggles an OnGUI
 * settings panel whose values are stored in PlayerPrefs by WritePrefs and read back by ReadPrefs.
 */
using UnityEngine;
using System;

[Serializable]
public class MuseumSceneController : MonoBehaviour
{
    /// <summary>
    /// The bundle request in progress. OnGUI draws the loader while this is non-null;
    /// OnLevelWasLoaded or a failed download disposes it and sets it back to null.
    /// </summary>
    private WWW download;
    /// <summary>
    /// Set by StartDownload and cleared by ScreenFadeIN, EndOfOpenningAnimation, a failed
    /// download or a request for the hall already shown. While set, new loads and the settings
    /// key are ignored.
    /// </summary>
    public static bool SceneLoading = false;
    /// <summary>
    /// Bundle of the hall now shown. It is unloaded before the next download and when the
    /// application quits.
    /// </summary>
    private AssetBundle assetBundle;

    /// <summary>
    /// Hall requested last, taken from the bundle URL's file name without extension. While it is
    /// "Mediatheque", Update ignores the settings key.
    /// </summary>
    private string SceneName = "BundleledSceneName";
    /// <summary>
    /// Hall currently shown. SendQuitToScene chooses its cleanup from this value, so DoDownload
    /// must not overwrite it before that call.
    /// </summary>
    private string LastSceneName = string.Empty;
    public static bool MediathequeActive = false;
    
    
    //SETTINGS
    public bool FirstRun = false;
    /// <summary>
    /// Width and height of the settings panel in pixels; UpdateScreenSizeResolution uses them to
    /// place it.
    /// </summary>
    public int SettingsDisplayWidth = 240;  
    public int SettingsDisplayHeight = 150;     
    public bool SettingsDisplayCentered = true;
    public GameObject MouseLookX_Gameobject;
    public GameObject MouseLookY_Gameobject;      
    
    private bool WantClearCache = false;
    /// <summary>
    /// Components fetched by name in Start and used through dynamic, so their fields such as
    /// sensitivityX are resolved at run time. ReadPrefs and OnGUI need Start to have set them
    /// first.
    /// </summary>
    private dynamic MouseLookX_script;
    private dynamic MouseLookY_script;
    private dynamic OneClickAndGo_script;        
    
    private Rect SettingsDisplayRect;
    private bool ViewSettings = false;
    
    private bool advancedSetting = false;
    private string AdvancedButtonTitle  = "Advanced Settings";
    
    /// <summary>
    /// Frame counter for the loader. It grows by one per OnGUI call and is reset by DoDownload;
    /// modulo 8 it picks the LoaderTexture frame, so that array needs at least eight entries.
    /// </summary>
    private int dprogress;
    
    private Resolution[] resolutions;
    /// <summary>
    /// Index into resolutions chosen in the advanced panel. Start sets it to the last entry, and
    /// the arrow buttons keep it within 0 to Length-1.
    /// </summary>
    private int NewResolution=1;
    public string ConfigFileURL = "config.xml";
    
    public Texture2D[] LoaderTexture;
    
    /// <summary>
    /// Where the visitor came from: the second download argument, or the previous hall when that
    /// argument is null. Only "Intro" makes ScreenFadeIN play the opening camera move.
    /// </summary>
    public static string ComeForm = string.Empty;
    /// <summary>
    /// Values of the url attributes read from the config in Start; mediasfolder is the prefix for
    /// the scenes/ and audios/ paths built in DoDownload.
    /// </summary>
    public static string mediasfolder = string.Empty;       
    public static string libraryQuery = string.Empty;
    public static string libraryMediasFolder = string.Empty;
    /// <summary>
    /// Config kept after Start so DoDownload can look up the element named after each requested
    /// hall.
    /// </summary>
    private System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
    
    //AUDIO
        
    public GameObject[] AudioChannels;
    public float AudioFadeTime = 4.2f;
    
    private AudioClip CurrentSound;
    private GameObject CurrentChannel;
    private GameObject NewChannel;
    private GameObject OldChannel;
    /// <summary>
    /// Target volume parsed from the hall's soundvolume attribute; AudioFadeIN fades back to it.
    /// </summary>
    private float AudioVolume;
    
    //INTRO     
    public GameObject faderInOut;
    public Color TransparentColor;
    public Color BlackColor;

    /// <summary>
    /// Places the settings panel either centered or at 20,20. E.g. a 1024x768 screen with a 240x150
    /// panel gives Rect(392, 309, 240, 150).
    /// </summary>
    public virtual void  UpdateScreenSizeResolution() {
		if (SettingsDisplayCentered) {
			SettingsDisplayRect = new Rect(Screen.width/2 - SettingsDisplayWidth/2, Screen.height/2 - SettingsDisplayHeight/2, SettingsDisplayWidth, SettingsDisplayHeight);
		} else {
			SettingsDisplayRect = new Rect (20,20,SettingsDisplayWidth,SettingsDisplayHeight);
		}
	}

    /// <summary>
    /// Applies stored settings, falling back to defaults when a key is absent. The default
    /// resolution is the last entry of resolutions, always full screen. Needs resolutions and the
    /// three scripts to be set by Start.
    /// </summary>
    public virtual void  ReadPrefs() {
        // Both look axes share one stored value.
        MouseLookX_script.sensitivityX = MouseLookY_script.sensitivityY = PlayerPrefs.GetFloat("HeadRotation", 10.0f);
        OneClickAndGo_script.MetersBySeconds = PlayerPrefs.GetFloat("MetersBySeconds", 1);
        AudioListener.volume = PlayerPrefs.GetFloat("GlobalAudioVolume",0.8f);
        var nbResolution = resolutions.Length-1;
        Screen.SetResolution(PlayerPrefs.GetInt("ScreenWidth",resolutions[nbResolution].width),PlayerPrefs.GetInt("ScreenHeight",resolutions[nbResolution].height),true);  
        var cache = PlayerPrefs.GetInt("ClearCache", 0);
        if (cache==1) WantClearCache=true; else WantClearCache= false;
        // With no key yet saved the default 1 marks a first run, and the saved quality is not
        // applied. A quality string outside the six cases leaves the level unchanged.
        var FR = PlayerPrefs.GetInt("FirstRun", 1);
        if (FR==1) {
         FirstRun = true;
        } else {
         FirstRun = false;
         var Unity_quality = PlayerPrefs.GetString("Quality", "Beautiful");
         switch (Unity_quality) {
         case "Fastest" :
            QualitySettings.currentLevel = QualityLevel.Fastest;
            break;
         case "Fast" :
            QualitySettings.currentLevel = QualityLevel.Fast;
            break;
         case "Simple" :
            QualitySettings.currentLevel = QualityLevel.Simple;
            break;
         case "Good" :
            QualitySettings.currentLevel = QualityLevel.Good;
            break;
         case "Beautiful" :
            QualitySettings.currentLevel = QualityLevel.Beautiful;
            break;
         case "Fantastic" :
            QualitySettings.currentLevel = QualityLevel.Fantastic;
            break;
         }
         if (Application.isEditor) QualitySettings.vSyncCount = 0;
        }
     }

    /// <summary>
    /// Stores the current settings under the keys ReadPrefs reads. Writing FirstRun as 0 makes
    /// later runs apply the saved quality.
    /// </summary>
    public virtual void  WritePrefs() {
        PlayerPrefs.SetFloat("HeadRotation", (float)MouseLookX_script.sensitivityX);
        PlayerPrefs.SetFloat("MetersBySeconds", (float)OneClickAndGo_script.MetersBySeconds);
        PlayerPrefs.SetFloat("GlobalAudioVolume",AudioListener.volume);         
        PlayerPrefs.SetInt("ScreenWidth",Screen.currentResolution.width);
        PlayerPrefs.SetInt("ScreenHeight",Screen.currentResolution.height);
        PlayerPrefs.SetInt("FirstRun",0);
        if (WantClearCache)  PlayerPrefs.SetInt("ClearCache",1); else PlayerPrefs.SetInt("ClearCache",0);
        var Unity_quality = QualitySettings.currentLevel;
        // Stays null if the current level matches none of the six cases.
        string Preference = null;
        switch (Unity_quality) {
        case QualityLevel.Fastest :
            Preference = "Fastest";
            break;
        case QualityLevel.Fast :
            Preference = "Fast";
            break;
        case QualityLevel.Simple :
            Preference = "Simple";
            break;
        case QualityLevel.Good :
            Preference = "Good";
            break;
        case QualityLevel.Beautiful :
            Preference = "Beautiful";
            break;
        case QualityLevel.Fantastic :
            Preference = "Fantastic";
            break;
        }
        PlayerPrefs.SetString("Quality",Preference);
        FirstRun = false;
    }

    /// <summary>
    /// Runs as a coroutine. The components must be fetched before ReadPrefs uses them.
    /// </summary>
    public virtual System.Collections.IEnumerator Start() {
        resolutions  = Screen.resolutions;
        NewResolution = resolutions.Length-1;     
        MouseLookX_script = MouseLookX_Gameobject.GetComponent("JS_MouseLook_WhenMouseDown");
        MouseLookY_script = MouseLookY_Gameobject.GetComponent("JS_MouseLook_WhenMouseDown");
        OneClickAndGo_script = gameObject.GetComponent("OneClickAndGo");
       
        ReadPrefs();
        // The panel rect is computed now, before the fade to black: a later refresh runs
        // OneClickAndGo's StopTweens, which would stop that fade.
        RefreshToNewResolution();
        ConfigFileURL = "file://" + Application.dataPath + "/" + ConfigFileURL;
        var www = new WWW(ConfigFileURL);
        yield return www;
        // If the config cannot be read, only a message is printed and no hall is loaded. If one of
        // the three tags is absent, Item(0) returns null and reading its attribute throws.
        if(www.error==null) {             
             xml.XmlResolver = null;
             xml.LoadXml(WWW.UnEscapeURL(www.text));
             mediasfolder = xml.GetElementsByTagName("mediasfolder").Item(0).Attributes["url"].Value;
             libraryQuery = xml.GetElementsByTagName("libraryQuery").Item(0).Attributes["url"].Value;
             libraryMediasFolder = xml.GetElementsByTagName("libraryMediasFolder").Item(0).Attributes["url"].Value;
             LastSceneName = "Intro";
             // Argument [0] is the config element naming the hall; a null [1] makes the previous
             // hall ("Intro" here) the origin.
             StartDownload(new string[] {"Hall", null});
        } else {
            print("XML download failed. (Incorrect link?) " + ConfigFileURL);  
        }
    }

    public virtual void  Update() {
        // StopTweens is sent before the panel opens or closes. Closing the panel with this key
        // also saves the settings.
        if ( Input.GetKeyDown("space") && SceneName!="Mediatheque" && !SceneLoading) {
            gameObject.SendMessage("StopTweens");
            ViewSettings = !ViewSettings;   
            if (ViewSettings) { 
                 gameObject.SendMessage("OpenFloatingPanel",false);        
            } else {
                 advancedSetting = false;
                 WritePrefs();
                 gameObject.SendMessage("CloseFloatingPanel",false);
                 AdvancedButtonTitle  = "Advanced Settings"; 
            }
        }
    }

    public virtual void  RefreshToNewResolution() {
        gameObject.SendMessage("UpdateScreenSizeResolution");
    }

    /// <summary>
    /// Draws the download loader and, when open, the settings panel.
    /// </summary>
    public virtual void  OnGUI() {
        if (download!=null) {
            if (download.error == null) {
                GUI.skin.GetStyle("Label").alignment = TextAnchor.MiddleCenter;
                dprogress = dprogress + 1;
                // Progress from 0 to 100. At 100 the bundle is still being read, so a "Reading"
                // label with the frame counter is added.
                int  downloadprogress = (int)(download.progress*100);
                GUI.Label(new Rect(Screen.width/2-30,Screen.height/2,60,60),LoaderTexture[(dprogress % 8)]);
                GUI.Label(new Rect(Screen.width/2-33,Screen.height/2,60,60),downloadprogress.ToString());
                if (downloadprogress==100)  GUI.Label(new Rect(Screen.width/2-56,Screen.height/2+36,120,60),"Reading " + dprogress);
            } else GUILayout.Label(download.error); 
         }
        if (ViewSettings) {
            GUI.skin.GetStyle("Label").alignment = TextAnchor.MiddleCenter;        
            GUILayout.BeginArea(SettingsDisplayRect,"MELDEVEX VIRTUAL MUSEUM SETTINGS" ,new GUIStyle("Box"));
            GUILayout.BeginVertical();
            GUILayout.Space(20);
            if (advancedSetting) {
                GUILayout.Space(6);
                GUILayout.Label("Current Resolution = " + Screen.width + "x" + Screen.height);
                GUILayout.BeginHorizontal();
                // Arrows move through resolutions without passing either end. "Set" switches to
                // full screen at the chosen size, and the panel rect is refreshed 0.5 s later,
                // once the new size is in effect.
                if (GUILayout.Button("<<<<",GUILayout.Width(48))) NewResolution = Mathf.Max(0,NewResolution-1);
                if (GUILayout.Button("Set Resolution to " + resolutions[NewResolution].width + "x" + resolutions[NewResolution].height)) 
                    {
                        Screen.SetResolution(resolutions[NewResolution].width,resolutions[NewResolution].height,true);
                        Invoke("RefreshToNewResolution",0.5f);
                     }
                if (GUILayout.Button(">>>>",GUILayout.Width(48))) NewResolution = Mathf.Min(resolutions.Length-1,NewResolution+1);
                GUILayout.EndHorizontal();
                GUILayout.Space(8);
                GUILayout.BeginHorizontal();
                if (GUILayout.Button("Less",GUILayout.Width(48))) {
                    QualitySettings.DecreaseLevel();    
                    if (Application.isEditor) QualitySettings.vSyncCount = 0;
                    }
                GUILayout.Label("Quality Setting : " + QualitySettings.currentLevel);
                if (GUILayout.Button("More",GUILayout.Width(48))) {
                    QualitySettings.IncreaseLevel();
                    if (Application.isEditor) QualitySettings.vSyncCount = 0;
                }
                GUILayout.EndHorizontal();
                GUILayout.Space(12);
                WantClearCache = GUILayout.Toggle(WantClearCache, "     Clear Cache at Next Start");
            } else {            
                // Slider ranges: volume 0 to 1, head rotation 0.5 to 20, speed 0 to 5 m/s.
                GUILayout.Label("Audio Volume Control : " + Mathf.RoundToInt(AudioListener.volume*100) + " %");
                AudioListener.volume = GUILayout.HorizontalSlider(AudioListener.volume,0f,1f);
                GUILayout.Label("Head Rotation Sensitivity : " + Mathf.RoundToInt((float)MouseLookX_script.sensitivityX));
                MouseLookX_script.sensitivityX = MouseLookY_script.sensitivityY = GUILayout.HorizontalSlider((float)MouseLookX_script.sensitivityX,0.5f,20);
                GUILayout.Label("Displacement Speed : " + Mathf.RoundToInt((float)OneClickAndGo_script.MetersBySeconds) + " m/sec.");
                OneClickAndGo_script.MetersBySeconds = GUILayout.HorizontalSlider((float)OneClickAndGo_script.MetersBySeconds,0,5);
            }
            GUILayout.Space(20);
            if(GUILayout.Button(AdvancedButtonTitle)) {
                    advancedSetting = !advancedSetting;
                    if (advancedSetting) AdvancedButtonTitle = "Standard Settings";
                    else AdvancedButtonTitle = "Advanced Settings";
            }
            GUILayout.Space(10);
            GUILayout.BeginHorizontal();
            if(GUILayout.Button("Default Values")) {
                    // These match the ReadPrefs defaults, both look axes included. They are stored
                    // only when the panel closes through WritePrefs.
                    MouseLookX_script.sensitivityX = MouseLookY_script.sensitivityY = 10f;
                    OneClickAndGo_script.MetersBySeconds = 1f;
                    AudioListener.volume = 0.8f;
                    QualitySettings.currentLevel = QualityLevel.Beautiful;
                    WantClearCache = false;
            }         
            if(GUILayout.Button("Close")) {
                    advancedSetting = false;
                    ViewSettings = false;
                    WritePrefs();
                    gameObject.SendMessage("CloseFloatingPanel",false);
                    AdvancedButtonTitle  = "Advanced Settings";
            }
            GUILayout.EndHorizontal();          
            // Closes and saves the settings, opens the floating panel with true, and asks the
            // GUI_VIEWER object to show the credits.
            if(GUILayout.Button("Read General Terms & Credits")) {
                    advancedSetting = false;
                    ViewSettings = false;
                    WritePrefs();
                    gameObject.SendMessage("OpenFloatingPanel",true);
                    AdvancedButtonTitle  = "Advanced Settings";
                    GameObject.Find("GUI_VIEWER").SendMessage("DisplayCredits");
            }
            GUILayout.EndVertical();            
            GUILayout.EndArea();
        }                       
    }

    public virtual void  OnApplicationQuit() {
        UnloadLastBundle();
    }

    /// <summary>
    /// Two-second fade to black that then sends GoMediatheque to this object.
    /// </summary>
    public virtual void  FadeScreenToBlack() {              
        faderInOut.guiTexture.pixelInset = new Rect(0,0,Screen.width,Screen.height);
        iTween.ValueTo(gameObject,iTween.Hash("from", TransparentColor, "to", BlackColor, "time", 2, "onupdate", "UpdateScreenFade", "onupdatetarget", gameObject, "oncomplete", "GoMediatheque", "oncompletetarget", gameObject));
    }  

    public virtual void  FadeScreenToTransparent() {
        faderInOut.guiTexture.pixelInset = new Rect(0,0,Screen.width,Screen.height);            
        iTween.ValueTo(gameObject,iTween.Hash("from", BlackColor, "to", TransparentColor, "time", 2, "onupdate", "UpdateScreenFade", "onupdatetarget", gameObject));        
    }

    /// <summary>
    /// Cleans up the hall named by LastSceneName before it is left. "Very" asks ZONE 1 to ZONE 11
    /// to unload their bundles, then restores the skybox and the 100 far plane that DoDownload set
    /// to 20. Leaving "Mediatheque" restores them unless the next hall is "Very". The video halls
    /// tell their triggers to QuitScene. GameObject.Find returns null for a missing object, and the
    /// SendMessage call on it then throws.
    /// </summary>
    public virtual void  SendQuitToScene() {
         var scene = LastSceneName;
         switch (scene) {  
             case "Very" :                
               for (int i = 1; i<12; i++) { 
                   GameObject.Find("ZONE " + i).SendMessage("UnloadBundle",true);
                } 
               Camera.main.clearFlags = CameraClearFlags.Skybox;
               Camera.main.farClipPlane=100;
               break;
             case "Mediatheque" :
                if (SceneName!="Very") {
                  Camera.main.clearFlags = CameraClearFlags.Skybox;
                  Camera.main.farClipPlane = 100;
                }
                break;
             case "VG_GG" :
               GameObject.Find("VideoRemoters/video1_trigger").SendMessage("QuitScene");
               GameObject.Find("VideoRemoters/video2_trigger").SendMessage("QuitScene");
               break;
             case "Friends" :
               GameObject.Find("VignetteCelebritesA/videoTrigger").SendMessage("QuitScene");
               GameObject.Find("VignetteCelebritesB/videoTrigger").SendMessage("QuitScene");
               GameObject.Find("VignetteCelebritesC/videoTrigger").SendMessage("QuitScene");
               GameObject.Find("VignetteCelebritesD/videoTrigger").SendMessage("QuitScene");
               break;
             case "Events" :
               GameObject.Find("VideoScreen").SendMessage("QuitScene");
               break;
        } 
    }

    /// <summary>
    /// Ignored while a load is running. Otherwise it hides the bottom bar, takes the lock and fades
    /// to black over 2 s, then passes NextScene to DoDownload.
    /// </summary>
    public virtual void  StartDownload(object NextScene) {
      if(SceneLoading) return;
      ((dynamic)GetComponent("OneClickAndGo")).BottomBarVisible = false;
      SceneLoading = true;
      faderInOut.guiTexture.pixelInset = new Rect(0,0,Screen.width,Screen.height);            
      iTween.ValueTo(gameObject,iTween.Hash("from", TransparentColor, "to", BlackColor, "time", 2, "onupdate", "UpdateScreenFade", "onupdatetarget", gameObject, "oncomplete", "DoDownload", "oncompleteparams", NextScene, "oncompletetarget", gameObject));
    }

    public virtual void  UpdateScreenFade(Color theColor) {
        faderInOut.guiTexture.color = theColor; 
    }

    /// <summary>
    /// Three-second fade back in. Coming from "Intro", the lock is kept and the main camera moves
    /// over 8 s from DownStairsPosition to its own place, while the title fades out over 3.5 s and
    /// is then destroyed.
    /// </summary>
    public virtual void  ScreenFadeIN() {
        iTween.ValueTo(gameObject,iTween.Hash("from", BlackColor, "to", TransparentColor, "time", 3, "onupdate", "UpdateScreenFade", "onupdatetarget", gameObject));
        if (ComeForm == "Intro") {
          Camera.main.clearFlags = CameraClearFlags.Skybox;         
          var MainNextPosition = GameObject.Find("DownStairsPosition").transform.position;
          iTween.MoveFrom(GameObject.Find("ToKeep/Visitor/FPC/Main Camera"),iTween.Hash("position", MainNextPosition, "easetype", "easeOutSine", "time", 8, "oncomplete", "EndOfOpenningAnimation", "oncompletetarget", gameObject));
          var cnt = GameObject.Find("ToKeep/MeldevexTitle");
          iTween.FadeTo(cnt,iTween.Hash("alpha", 0, "time", 3.5f, "oncomplete", "RemoveMeldevexTitle", "oncompletetarget", gameObject, "oncompleteparams", cnt));
        } else {
         SceneLoading = false;
        }
    }

    /// <summary>
    /// After the opening move the cursor is shown. On a first run the settings panel opens and
    /// SceneLoading is left as it is; otherwise mouse look is enabled and the lock is released.
    /// </summary>
    public virtual void  EndOfOpenningAnimation() { 
          Screen.showCursor = true;
          if (FirstRun) {
            ViewSettings = true;
            gameObject.SendMessage("OpenFloatingPanel",false);    
          } else {
            MouseLookX_script.enabled = MouseLookY_script.enabled = true;
            SceneLoading = false;
          }
    }

    public virtual void  RemoveMeldevexTitle(object MeldevexTitle) {
        Destroy((UnityEngine.Object)MeldevexTitle);
    }

    /// <summary>
    /// The element named by SceneArgs[0] supplies the bundle URL, the sound URL and the volume.
    /// E.g. a url of "VG_GG.unity3d" gives SceneName "VG_GG". The volume is parsed with the
    /// invariant culture, so "0.5" reads the same in any locale.
    /// </summary>
    public virtual System.Collections.IEnumerator DoDownload(object NextScene) {  
			dprogress = 0;
			var SceneArgs = (System.Collections.IList)NextScene;
			var SceneUrl = mediasfolder + "scenes/" + xml.GetElementsByTagName((string)SceneArgs[0]).Item(0).Attributes["url"].Value;
			var AudioUrl = mediasfolder + "audios/" + xml.GetElementsByTagName((string)SceneArgs[0]).Item(0).Attributes["sound"].Value;
			AudioVolume = float.Parse(xml.GetElementsByTagName((string)SceneArgs[0]).Item(0).Attributes["soundvolume"].Value, System.Globalization.CultureInfo.InvariantCulture);
			SceneName = System.IO.Path.GetFileNameWithoutExtension(SceneUrl);
			// Asking for the hall already shown ends the load here, before any quit, unload or
			// download: the screen fades back in and the lock is released.
			if (SceneName == LastSceneName) { FadeScreenToTransparent(); SceneLoading = false; yield break; }
			// Entering "Very" draws a solid background with a 20 unit far plane, which
			// SendQuitToScene undoes on leaving.
			if (SceneName == "Very") {
				Camera.main.clearFlags = CameraClearFlags.SolidColor;
				Camera.main.farClipPlane = 20;
			} 
			// This must run while LastSceneName still names the outgoing hall; it is overwritten
			// below.
			SendQuitToScene();    
			if (SceneArgs[1] == null) ComeForm = LastSceneName; else ComeForm = (string)SceneArgs[1];
 	         
			// The hall left is kept for a failed download to go back to.
			var SceneLeft = LastSceneName;
			LastSceneName = SceneName;
			UnloadLastBundle();    
			if (Application.isEditor) print ("------------------------->SCENE "+ SceneName + " IsVersionCached=" + Caching.IsVersionCached(SceneUrl, 1));
			// Version 1 is fixed, so a bundle already cached for this URL is reused instead of
			// downloaded.
			download = WWW.LoadFromCacheOrDownload(SceneUrl, 1);
			yield return download;
			if(download.error==null) {
				assetBundle = download.assetBundle;
				// Tweens are stopped before the level change; the soundtrack starts only after a
				// successful download.
				gameObject.SendMessage("StopTweens");
				Application.LoadLevel(SceneName);
            StartCoroutine(PlayAudio(AudioUrl,AudioVolume));
			} else {
				print("SCENE download failed. (Incorrect link?) " + SceneUrl);  
				download.Dispose();
				download=null;
				SceneLoading = false;
				// The hall left stays shown and the failed one can be asked for again.
				LastSceneName = SceneLeft;
				FadeScreenToTransparent();
			}
			if (Application.isEditor) { 
				// Editor-only report of the bundle cache size in megabytes.
				var usedcache = Mathf.Round(Caching.spaceOccupied / 1048576L * 100000L)/100000;
				print ("----------------CACHE STATUS------------------");
				print("Caching.spaceOccupied " + usedcache + "Mo");
			}
    }

    /// <summary>
    /// Unload(false) frees the bundle but keeps objects already loaded from it; unused assets are
    /// then released.
    /// </summary>
    public virtual void  UnloadLastBundle() {
        if(assetBundle!=null) {
            assetBundle.Unload(false);
            assetBundle = null;
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Disposing the request after the level loads ends the loader drawn by OnGUI.
    /// </summary>
    public virtual void  OnLevelWasLoaded() {    
        if(download!=null) {
            download.Dispose();
            download = null;
        }
    }

    /// <summary>
    /// Picks the channel that is not current; on the first call CurrentChannel is null, so channel
    /// 0 is used. If the sound fails, the previous track keeps playing.
    /// </summary>
    public virtual System.Collections.IEnumerator PlayAudio(object sound,object AudioVolume) {
        if(CurrentChannel == AudioChannels[0]) NewChannel = AudioChannels[1];
        else NewChannel = AudioChannels[0];
        var www2 = new WWW((string)sound);
        yield return www2;
        if(www2.error==null) {
            CurrentSound = www2.audioClip;
            Sonorize(AudioVolume);            
        } else {
            print("Ogg vorbis SOUND download failed. (Incorrect link?) " + sound);  
        }
    }

    /// <summary>
    /// Fades the current channel to 0 over AudioFadeTime, then EndFadeOut stops it and destroys its
    /// clip. Any old clip on the new channel is stopped and destroyed before the new clip plays
    /// there and fades up to AudioVolume.
    /// </summary>
    public virtual void  Sonorize(object AudioVolume) {
        if(CurrentChannel) {
            OldChannel = CurrentChannel;
            iTween.AudioTo(CurrentChannel,iTween.Hash("volume", 0, "time", AudioFadeTime, "easetype", "easeOutSine", "oncomplete", "EndFadeOut", "oncompletetarget", gameObject));
        }
        if(NewChannel.audio.clip) {
            NewChannel.audio.Stop();
            Destroy(NewChannel.audio.clip);
        }
        iTween.AudioTo(NewChannel,iTween.Hash("volume", AudioVolume, "time", AudioFadeTime, "easetype", "easeInOutSine"));
        CurrentChannel = NewChannel;
        CurrentChannel.audio.clip = CurrentSound;
        CurrentChannel.audio.Play();
    }

    public virtual void  EndFadeOut() {
        OldChannel.audio.Stop();
        Destroy(OldChannel.audio.clip);
    }

    /// <summary>
    /// Fades the current channel back to the hall volume; does nothing before any track has played.
    /// </summary>
    public virtual void  AudioFadeIN() {
        if(CurrentChannel) {
            iTween.AudioTo(CurrentChannel,iTween.Hash("volume", AudioVolume, "time", AudioFadeTime, "easetype", "easeInOutSine"));
        }
    }

    /// <summary>
    /// Fades the current channel to silence over AudioFadeTime without stopping it or freeing its
    /// clip.
    /// </summary>
    public virtual void  AudioFadeOUT() {
        if(CurrentChannel) {
            iTween.AudioTo(CurrentChannel,iTween.Hash("volume", 0, "time", AudioFadeTime, "easetype", "easeInOutSine"));
        }
    }
}
