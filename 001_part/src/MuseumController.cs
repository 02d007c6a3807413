/*
 * Loads museum rooms as cached asset bundles behind a fade to black, cross-fades each room's
 * ambient sound on two alternating audio channels, and draws a settings panel. Start reads saved
 * preferences, fetches an XML config into the static xml document and media folder strings, then
 * asks for the "Hall" room. Every scene change goes StartDownload, then a 2-second fade, then
 * DoDownload as the tween's completion callback, then LoadLevel. The static SceneLoading flag
 * holds off overlapping requests until the fade-in or opening animation ends. Sibling scripts are
 * reached through SendMessage and late-bound property access on components fetched by name.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
/// <summary>
/// Expects to share its GameObject with the OneClickAndGo component and with the receivers of the
/// StopTweens, OpenFloatingPanel, CloseFloatingPanel and UpdateScreenSizeResolution messages, since
/// every SendMessage here targets this same object.
/// </summary>
[Serializable]
public class MuseumController : MonoBehaviour
{
    public GUISkin WindowAspect;
    public Texture2D WhiteLine;
    /// <summary>
    /// Stays true until WritePrefs stores FirstRun as 0. While true, ReadPrefs skips restoring the
    /// quality level and EndOfOpenningAnimation opens the settings panel instead of enabling mouse
    /// look.
    /// </summary>
    public bool FirstRun = true;
    /// <summary>
    /// Chooses between a panel centered on screen and one pinned at (20, 20); see
    /// UpdateScreenSizeResolution.
    /// </summary>
    public bool SettingsDisplayCentered = true;
    public GameObject MouseLookX_Gameobject;
    public GameObject MouseLookY_Gameobject;
    /// <summary>
    /// Saved as the "hq" pref; nothq is kept as its inverse so the two video-quality toggles act as
    /// a pair.
    /// </summary>
    public static bool HighQuality;
    /// <summary>
    /// Static lock against starting a second scene load while one is fading, downloading or
    /// animating in.
    /// </summary>
    public static bool SceneLoading;
    /// <summary>
    /// Indexed with dprogress % 8, so it needs at least eight spinner frames.
    /// </summary>
    public Texture2D[] LoaderTexture;
    /// <summary>
    /// Only indices 0 and 1 are used; PlayAudio alternates between them so one can fade out while
    /// the other fades in.
    /// </summary>
    public GameObject[] AudioChannels;
    /// <summary>
    /// Seconds for a cross-fade; AudioFadeOUT uses half of it, 2.1 s with the default.
    /// </summary>
    public float AudioFadeTime = 4.2f;
    private bool nothq = true;
    private bool WantClearCache;
    /// <summary>
    /// The update button is drawn only while this is true, and pressing it clears it.
    /// </summary>
    private bool UgradeEnabled;
    /// <summary>
    /// Pixel size of the settings panel. The width also sets the narrowest screen mode the Set
    /// Resolution button will apply.
    /// </summary>
    public int SettingsDisplayHeight = 150;
    public int SettingsDisplayWidth = 240;
    /// <summary>
    /// Static; true while OnGUI draws the panel. Space, the close button and the buttons that leave
    /// the panel all change it.
    /// </summary>
    public static bool ViewSettings;
    /// <summary>
    /// Room the visitor arrives from, or the override passed as the second element of a
    /// StartDownload request. ScreenFadeIN plays the opening camera move only when it is "Intro".
    /// </summary>
    public static string ComeForm = string.Empty;
    private GUIStyle PANEL;
    private GUIStyle CloseBTN;
    private GUIStyle Title;
    private GUIStyle copyright;
    private GUIStyle information;
    private GUIStyle Qualities;
    /// <summary>
    /// Non-null while a scene bundle request exists; OnGUI draws progress or its error until
    /// OnLevelWasLoaded or the failure branch of DoDownload disposes it.
    /// </summary>
    private WWW download;
    private Rect SettingsDisplayRect;
    /// <summary>
    /// Incremented on each OnGUI call while a download exists, which Unity makes several times a
    /// frame; it animates the spinner and the "Reading" counter.
    /// </summary>
    private int dprogress;
    /// <summary>
    /// Bundle of the room now shown, kept so its scene can load, and released by UnloadLastBundle
    /// before the next room or on quitting in the editor.
    /// </summary>
    private AssetBundle assetBundle;
    /// <summary>
    /// Captured once in Start; the last entry is the default for the saved resolution and the
    /// resolution selector.
    /// </summary>
    private Resolution[] resolutions;
    /// <summary>
    /// Index into resolutions chosen with the &lt; and &gt; buttons, clamped to 0 through Length -
    /// 1.
    /// </summary>
    private int NewResolution = 1;
    /// <summary>
    /// Held as object and accessed by property name at run time, so a renamed property fails only
    /// when the code runs.
    /// </summary>
    private object MouseLookX_script;
    private object MouseLookY_script;
    private object OneClickAndGo_script;
    /// <summary>
    /// Name of the room being loaded or last loaded, taken from the bundle URL's file name. Update
    /// blocks the space key while it is "Mediatheque".
    /// </summary>
    private string SceneName = "BundleledSceneName";
    /// <summary>
    /// Room currently shown. Start seeds it with "Intro", and SendQuitToScene uses it to pick the
    /// cleanup for the room being left.
    /// </summary>
    private string LastSceneName = string.Empty;
    /// <summary>
    /// Static config filled once by Start. DoDownload looks up the element named by the room tag
    /// and reads its url, sound, soundvolume and vers attributes.
    /// </summary>
    public static XmlDocument xml = new XmlDocument();
    public static string application_release;
    /// <summary>
    /// Relative path that Start rewrites in place into a full file or http URL.
    /// </summary>
    private string ConfigFileURL = "XML/config.xml";
    /// <summary>
    /// Base URL that DoDownload prefixes to "scenes/" and "audios/". The value "Local" in the
    /// config is turned into a file URL next to the data folder.
    /// </summary>
    public static string mediasfolder = string.Empty;
    /// <summary>
    /// Read from the config and exposed statically; nothing else in this class uses it.
    /// </summary>
    public static string libraryQuery = string.Empty;
    public static string libraryMediasFolder = string.Empty;
    private AudioClip CurrentSound;
    /// <summary>
    /// Channel now playing. NewChannel is the other one chosen for the next sound, and OldChannel
    /// is the one whose fade-out EndFadeOut finishes.
    /// </summary>
    private GameObject CurrentChannel;
    private GameObject NewChannel;
    private GameObject OldChannel;
    /// <summary>
    /// Target volume from the room's soundvolume attribute; AudioFadeIN returns the current channel
    /// to it.
    /// </summary>
    private float AudioVolume;
    /// <summary>
    /// URL of the sound now playing. A room whose sound URL matches it keeps the music running
    /// across the load.
    /// </summary>
    private string LastAudioUrl = string.Empty;
    /// <summary>
    /// Full-screen GUITexture whose color UpdateScreenFade sets on each tween step; its pixelInset
    /// is reset to the current screen size before each fade.
    /// </summary>
    public GameObject faderInOut;
    public Color TransparentColor;
    public Color BlackColor;
    public GameObject GetNewVersionTEXT;
    public static bool DirectAccesstoDataCard;
    public static bool MediathequeActive;
    /// <summary>
    /// Screen width when the panel rect was last computed; Update compares against it in the web
    /// player.
    /// </summary>
    private int LastScreenWidth = 1024;

    /// <summary>
    /// Centered case with a 1024 x 768 screen and the default 240 x 150 panel: x = 512 - 120 = 392,
    /// y = 384 - 75 = 309, using integer division. Recording the width stops Update from firing
    /// again until it changes.
    /// </summary>
    public virtual void UpdateScreenSizeResolution()
    {
        if (SettingsDisplayCentered == true)
            SettingsDisplayRect = new Rect(UnityEngine.Screen.width / 2 - SettingsDisplayWidth / 2, UnityEngine.Screen.height / 2 - SettingsDisplayHeight / 2, SettingsDisplayWidth, SettingsDisplayHeight);
        else
            SettingsDisplayRect = new Rect(20, 20, SettingsDisplayWidth, SettingsDisplayHeight);
        LastScreenWidth = UnityEngine.Screen.width;
    }

    /// <summary>
    /// Depends on resolutions and the three script references, so Start calls it only after filling
    /// them. Ints are read as bools, where 1 is true and any other value false.
    /// </summary>
    public virtual void ReadPrefs()
    {
        // One stored HeadRotation value drives both axes: the nested call sets sensitivityY and
        // its result is passed on as sensitivityX.
        RuntimeServices.SetProperty(MouseLookX_script, "sensitivityX", RuntimeServices.SetProperty(MouseLookY_script, "sensitivityY", UnityEngine.PlayerPrefs.GetFloat("HeadRotation", 10.0f)));
        RuntimeServices.SetProperty(OneClickAndGo_script, "MetersBySeconds", UnityEngine.PlayerPrefs.GetFloat("MetersBySeconds", 1.0f));
        UnityEngine.AudioListener.volume = UnityEngine.PlayerPrefs.GetFloat("GlobalAudioVolume", 0.8f);
        // Without saved values the last entry of resolutions is used, always in full screen.
        UnityEngine.Screen.SetResolution(UnityEngine.PlayerPrefs.GetInt("ScreenWidth", resolutions[resolutions.Length - 1].width), UnityEngine.PlayerPrefs.GetInt("ScreenHeight", resolutions[resolutions.Length - 1].height), true);
        int WCC = UnityEngine.PlayerPrefs.GetInt("ClearCache", 0);
        if (WCC == 1)
            WantClearCache = true;
        else
            WantClearCache = false;
        int DA = UnityEngine.PlayerPrefs.GetInt("DirectAccesstoDataCard", 0);
        if (DA == 1)
            DirectAccesstoDataCard = true;
        else
            DirectAccesstoDataCard = false;
        int HQ = UnityEngine.PlayerPrefs.GetInt("hq", 0);
        if (HQ == 1)
            HighQuality = true;
        else
            HighQuality = false;
        // Keeps the toggle pair in OnGUI consistent with the restored flag.
        nothq = !HighQuality;
        int FR = UnityEngine.PlayerPrefs.GetInt("FirstRun", 1);
        if (FR == 1)
            FirstRun = true;
        else
        {
            FirstRun = false;
            // Reached only after a first run has been saved. An unrecognized string matches no
            // branch and leaves the current level as it is.
            string Q = UnityEngine.PlayerPrefs.GetString("Quality", "Beautiful");
            if (Q == "Fastest")
                UnityEngine.QualitySettings.currentLevel = UnityEngine.QualityLevel.Fastest;
            else if (Q == "Fast")
                UnityEngine.QualitySettings.currentLevel = UnityEngine.QualityLevel.Fast;
            else if (Q == "Simple")
                UnityEngine.QualitySettings.currentLevel = UnityEngine.QualityLevel.Simple;
            else if (Q == "Good")
                UnityEngine.QualitySettings.currentLevel = UnityEngine.QualityLevel.Good;
            else if (Q == "Beautiful")
                UnityEngine.QualitySettings.currentLevel = UnityEngine.QualityLevel.Beautiful;
            else if (Q == "Fantastic")
                UnityEngine.QualitySettings.currentLevel = UnityEngine.QualityLevel.Fantastic;
            // Changing the level applies that level's vSyncCount, so the editor override is
            // repeated after each change.
            if (UnityEngine.Application.isEditor)
                UnityEngine.QualitySettings.vSyncCount = 0;
        }
    }

    /// <summary>
    /// Mirrors the keys ReadPrefs reads. Each way of closing the panel calls it, and it also clears
    /// FirstRun for this session and the next.
    /// </summary>
    public virtual void WritePrefs()
    {
        // Only the X value is stored because both axes always receive the same sensitivity.
        UnityEngine.PlayerPrefs.SetFloat("HeadRotation", RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(MouseLookX_script, "sensitivityX")));
        UnityEngine.PlayerPrefs.SetFloat("MetersBySeconds", RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(OneClickAndGo_script, "MetersBySeconds")));
        UnityEngine.PlayerPrefs.SetFloat("GlobalAudioVolume", UnityEngine.AudioListener.volume);
        UnityEngine.PlayerPrefs.SetInt("ScreenWidth", UnityEngine.Screen.currentResolution.width);
        UnityEngine.PlayerPrefs.SetInt("ScreenHeight", UnityEngine.Screen.currentResolution.height);
        // Saving at least once switches the next launch to the branch that restores the quality
        // level.
        UnityEngine.PlayerPrefs.SetInt("FirstRun", 0);
        if (WantClearCache == true)
            UnityEngine.PlayerPrefs.SetInt("ClearCache", 1);
        else
            UnityEngine.PlayerPrefs.SetInt("ClearCache", 0);
        if (DirectAccesstoDataCard == true)
            UnityEngine.PlayerPrefs.SetInt("DirectAccesstoDataCard", 1);
        else
            UnityEngine.PlayerPrefs.SetInt("DirectAccesstoDataCard", 0);
        if (HighQuality == true)
            UnityEngine.PlayerPrefs.SetInt("hq", 1);
        else
            UnityEngine.PlayerPrefs.SetInt("hq", 0);
        UnityEngine.QualityLevel quali = UnityEngine.QualitySettings.currentLevel;
        var Quality = default(string);
        if (quali == UnityEngine.QualityLevel.Fastest)
            Quality = "Fastest";
        else if (quali == UnityEngine.QualityLevel.Fast)
            Quality = "Fast";
        else if (quali == UnityEngine.QualityLevel.Simple)
            Quality = "Simple";
        else if (quali == UnityEngine.QualityLevel.Good)
            Quality = "Good";
        else if (quali == UnityEngine.QualityLevel.Beautiful)
            Quality = "Beautiful";
        else if (quali == UnityEngine.QualityLevel.Fantastic)
            Quality = "Fantastic";
        UnityEngine.PlayerPrefs.SetString("Quality", Quality);
        FirstRun = false;
    }

    /// <summary>
    /// Coroutine run once. Styles, resolutions and the script references must be filled before
    /// ReadPrefs, and the config must be loaded before the first StartDownload, which reads the
    /// static xml.
    /// </summary>
    public virtual IEnumerator Start()
    {
        PANEL = WindowAspect.customStyles[0];
        CloseBTN = WindowAspect.customStyles[1];
        Title = WindowAspect.customStyles[2];
        copyright = WindowAspect.customStyles[3];
        information = WindowAspect.customStyles[4];
        Qualities = WindowAspect.customStyles[5];
        resolutions = UnityEngine.Screen.resolutions;
        // The resolution selector starts on the last entry, the same one ReadPrefs uses as its
        // default.
        NewResolution = resolutions.Length - 1;
        // GetComponent by type name returns a Component, held as object for the late-bound calls.
        MouseLookX_script = MouseLookX_Gameobject.GetComponent("JS_MouseLook_WhenMouseDown");
        MouseLookY_script = MouseLookY_Gameobject.GetComponent("JS_MouseLook_WhenMouseDown");
        OneClickAndGo_script = gameObject.GetComponent("OneClickAndGo");
        ReadPrefs();
        // The panel rect is computed from Screen.width and Screen.height now, before the fade to
        // black: a later refresh runs OneClickAndGo's StopTweens, which would stop that fade.
        RefreshToNewResolution();
        // The web player always uses the remote config. Elsewhere a config file under the data
        // folder wins if it exists, and the remote one is the fallback.
        if (UnityEngine.Application.isWebPlayer)
            ConfigFileURL = "http://medias.museum.example/3D/medias/updates/" + ConfigFileURL;
        else if (File.Exists(UnityEngine.Application.dataPath + Path.DirectorySeparatorChar + ConfigFileURL))
            ConfigFileURL = "file://" + UnityEngine.Application.dataPath + "/" + ConfigFileURL;
        else
            ConfigFileURL = "http://medias.museum.example/3D/medias/updates/" + ConfigFileURL;
        WWW configRequest = new WWW(ConfigFileURL);
        // Suspends the coroutine until the request finishes, whether it succeeds or fails.
        yield return configRequest;
        // On failure only a message is printed: no room is requested and the screen is left as it
        // is.
        if (configRequest.error == null)
        {
            xml.LoadXml(configRequest.text);
            // A missing element or attribute leaves a null here, and reading Value then throws and
            // ends the coroutine.
            application_release = xml.GetElementsByTagName("application").Item(0).Attributes["release"].Value;
            // Any release other than "2.0" outside the web player shows the new-version text
            // object.
            if (application_release != "2.0" && !UnityEngine.Application.isWebPlayer)
            {
                GetNewVersionTEXT.active = true;
            }
            mediasfolder = xml.GetElementsByTagName("mediasfolder").Item(0).Attributes["url"].Value;
            if (mediasfolder == "Local")
            {
                // The editor climbs one folder above the data folder and a build climbs two, each
                // ending in "medias/".
                if (UnityEngine.Application.isEditor)
                    mediasfolder = "file:///" + UnityEngine.Application.dataPath + "/../medias/";
                else
                    mediasfolder = "file:///" + UnityEngine.Application.dataPath + "/../../medias/";
                UnityEngine.MonoBehaviour.print(mediasfolder);
            }
            libraryQuery = xml.GetElementsByTagName("libraryQuery").Item(0).Attributes["url"].Value;
            libraryMediasFolder = xml.GetElementsByTagName("libraryMediasFolder").Item(0).Attributes["url"].Value;
            // With LastSceneName set to "Intro" and no override, DoDownload sets ComeForm to
            // "Intro", so ScreenFadeIN plays the opening camera move into the Hall.
            LastSceneName = "Intro";
            StartDownload(new string[]{"Hall", null});
        }
        else
        {
            UnityEngine.MonoBehaviour.print("XML CONFIG download failed. (Incorrect link?) " + ConfigFileURL);
        }
    }

    public virtual void Update()
    {
        // Space toggles the panel except in the Mediatheque or while a scene is loading (the open
        // panel sets SceneLoading itself, so space still closes it). Closing the panel saves prefs.
        if (UnityEngine.Input.GetKeyDown("space") && SceneName != "Mediatheque" && (SceneLoading != true || ViewSettings))
        {
            // The message goes to every component on this object that defines StopTweens, before
            // the panel state flips.
            gameObject.SendMessage("StopTweens");
            ViewSettings = !ViewSettings;
            if (ViewSettings)
            {
                gameObject.SendMessage("OpenFloatingPanel", false);
            }
            else
            {
                WritePrefs();
                gameObject.SendMessage("CloseFloatingPanel", false);
            }
        }
        // Only the web player's window can resize at run time here. Only width is compared, so a
        // height-only change does not move the panel.
        if (UnityEngine.Application.isWebPlayer && UnityEngine.Screen.width != LastScreenWidth)
            gameObject.SendMessage("UpdateScreenSizeResolution");
    }

    /// <summary>
    /// A named method so Invoke can call it after a delay; SendMessage then reaches every
    /// UpdateScreenSizeResolution on the object.
    /// </summary>
    public virtual void RefreshToNewResolution()
    {
        gameObject.SendMessage("UpdateScreenSizeResolution");
    }

    public virtual void OnGUI()
    {
        // Progress drawing is independent of the panel and runs for as long as the download object
        // exists.
        if (!RuntimeServices.EqualityOperator(download, null))
        {
            if (download.error == null)
            {
                UnityEngine.GUI.skin.GetStyle("Label").alignment = UnityEngine.TextAnchor.MiddleCenter;
                dprogress = checked(dprogress + 1);
                // Progress runs from 0 to 1, so a progress of 0.5 shows 50.
                int progression = UnityBuiltins.parseInt(download.progress * 100);
                // Frame index cycles through eight textures; dprogress 13 shows frame 5.
                UnityEngine.GUI.Label(new Rect(UnityEngine.Screen.width / 2 - 30, UnityEngine.Screen.height / 2, 60, 60), LoaderTexture[dprogress % 8]);
                UnityEngine.GUI.Label(new Rect(UnityEngine.Screen.width / 2 - 33, UnityEngine.Screen.height / 2, 60, 60), progression.ToString());
                // At 100 percent the changing counter keeps the display moving while the download
                // object is still held.
                if (progression == 100)
                    UnityEngine.GUI.Label(new Rect(UnityEngine.Screen.width / 2 - 56, UnityEngine.Screen.height / 2 + 36, 120, 60), "Reading " + dprogress);
            }
            else
            {
                UnityEngine.GUILayout.Label(download.error, new UnityEngine.GUILayoutOption[0]);
            }
        }
        if (ViewSettings)
        {
            UnityEngine.GUI.skin = WindowAspect;
            // BeginArea opens a group, so the DrawTexture rules at y = 90 and y = 398 are relative
            // to the panel's top-left corner.
            UnityEngine.GUILayout.BeginArea(SettingsDisplayRect, string.Empty, new GUIStyle(PANEL));
            UnityEngine.GUILayout.BeginHorizontal(new UnityEngine.GUILayoutOption[0]);
            UnityEngine.GUILayout.Label("version " + application_release, new GUIStyle(information), new UnityEngine.GUILayoutOption[0]);
            if (UnityEngine.GUILayout.Button("_close_", CloseBTN, new UnityEngine.GUILayoutOption[0]))
            {
                ViewSettings = false;
                WritePrefs();
                gameObject.SendMessage("CloseFloatingPanel", false);
            }
            UnityEngine.GUILayout.EndHorizontal();
            UnityEngine.GUILayout.Space(30);
            UnityEngine.GUILayout.Label("VIRTUAL MUSEUM SETTINGS", new GUIStyle(Title), new UnityEngine.GUILayoutOption[0]);
            // Leaves a 20-pixel margin on each side of the horizontal rules.
            float width = SettingsDisplayRect.width - 40;
            UnityEngine.GUI.DrawTexture(new Rect(20, 90, width, 1), WhiteLine, UnityEngine.ScaleMode.StretchToFill, false);
            UnityEngine.GUILayout.Space(30);
            UnityEngine.GUILayout.BeginHorizontal(new UnityEngine.GUILayoutOption[0]);
            UnityEngine.GUILayout.BeginVertical(new UnityEngine.GUILayoutOption[]{UnityEngine.GUILayout.Width(450)});
            // Volume 0.8 reads as 80 %.
            UnityEngine.GUILayout.Label("AUDIO VOLUME CONTROL : " + UnityEngine.Mathf.RoundToInt(UnityEngine.AudioListener.volume * 100) + " %", new UnityEngine.GUILayoutOption[0]);
            UnityEngine.AudioListener.volume = UnityEngine.GUILayout.HorizontalSlider(UnityEngine.AudioListener.volume, 0, 1, new UnityEngine.GUILayoutOption[0]);
            // Shown to one decimal: 10.26 x 10 = 102.6, rounded to 103, divided by 10 gives 10.3.
            UnityEngine.GUILayout.Label("HEAD ROTATION SENSITIVITY : " + UnityEngine.Mathf.Round(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(MouseLookX_script, "sensitivityX"), 10))) / 10, new UnityEngine.GUILayoutOption[0]);
            // Runs on every panel pass and copies the X slider value to both axes, as ReadPrefs
            // does.
            RuntimeServices.SetProperty(MouseLookX_script, "sensitivityX", RuntimeServices.SetProperty(MouseLookY_script, "sensitivityY", UnityEngine.GUILayout.HorizontalSlider(RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(MouseLookX_script, "sensitivityX")), 0.5f, 20, new UnityEngine.GUILayoutOption[0])));
            // Shown to two decimals: 1.234 x 100 = 123.4, rounded to 123, gives 1.23 m/sec.
            UnityEngine.GUILayout.Label("MOVEMENT SPEED : " + UnityEngine.Mathf.Round(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(OneClickAndGo_script, "MetersBySeconds"), 100))) / 100 + " m/sec.", new UnityEngine.GUILayoutOption[0]);
            RuntimeServices.SetProperty(OneClickAndGo_script, "MetersBySeconds", UnityEngine.GUILayout.HorizontalSlider(RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(OneClickAndGo_script, "MetersBySeconds")), 0, 5, new UnityEngine.GUILayoutOption[0]));
            UnityEngine.GUILayout.EndVertical();
            UnityEngine.GUILayout.Space(60);
            UnityEngine.GUILayout.BeginVertical(new UnityEngine.GUILayoutOption[0]);
            UnityEngine.GUILayout.Label("CURRENT RESOLUTION : " + UnityEngine.Screen.width + " x " + UnityEngine.Screen.height, new UnityEngine.GUILayoutOption[0]);
            UnityEngine.GUILayout.BeginHorizontal(new UnityEngine.GUILayoutOption[0]);
            if (UnityEngine.GUILayout.Button("<", new UnityEngine.GUILayoutOption[]{UnityEngine.GUILayout.Width(28)}))
                NewResolution = UnityEngine.Mathf.Max(0, checked(NewResolution - 1));
            // A mode no wider than SettingsDisplayWidth is not applied, though the click is still
            // taken.
            if (UnityEngine.GUILayout.Button("Set Resolution to " + resolutions[NewResolution].width + " x " + resolutions[NewResolution].height, new UnityEngine.GUILayoutOption[0]) && resolutions[NewResolution].width > SettingsDisplayWidth)
            {
                UnityEngine.Screen.SetResolution(resolutions[NewResolution].width, resolutions[NewResolution].height, true);
                // Screen.SetResolution takes effect after the current frame, so the panel is laid
                // out again half a second later against the new size.
                Invoke("RefreshToNewResolution", 0.5f);
            }
            if (UnityEngine.GUILayout.Button(">", new UnityEngine.GUILayoutOption[]{UnityEngine.GUILayout.Width(28)}))
                NewResolution = checked(UnityEngine.Mathf.Min(resolutions.Length - 1, NewResolution + 1));
            UnityEngine.GUILayout.EndHorizontal();
            UnityEngine.GUILayout.Space(8);
            UnityEngine.GUILayout.BeginHorizontal(new UnityEngine.GUILayoutOption[0]);
            UnityEngine.GUILayout.Label("QUALITY SETTING : ", new UnityEngine.GUILayoutOption[]{UnityEngine.GUILayout.Width(160)});
            if (UnityEngine.GUILayout.Button("-", new UnityEngine.GUILayoutOption[]{UnityEngine.GUILayout.Width(28)}))
            {
                UnityEngine.QualitySettings.DecreaseLevel();
                if (UnityEngine.Application.isEditor)
                    UnityEngine.QualitySettings.vSyncCount = 0;
            }
            UnityEngine.GUILayout.Label(string.Empty + UnityEngine.QualitySettings.currentLevel, new GUIStyle(Qualities), new UnityEngine.GUILayoutOption[]{UnityEngine.GUILayout.Width(120)});
            if (UnityEngine.GUILayout.Button("+", new UnityEngine.GUILayoutOption[]{UnityEngine.GUILayout.Width(28)}))
            {
                UnityEngine.QualitySettings.IncreaseLevel();
                if (UnityEngine.Application.isEditor)
                    UnityEngine.QualitySettings.vSyncCount = 0;
            }
            UnityEngine.GUILayout.EndHorizontal();
            UnityEngine.GUILayout.Space(20);
            UnityEngine.GUILayout.BeginHorizontal(new UnityEngine.GUILayoutOption[0]);
            // The two toggles act as a switch. Clicking Simple while HighQuality is true sets
            // nothq to true, and the next line then draws High from !nothq and stores false.
            // Clicking either checked box flips both.
            nothq = UnityEngine.GUILayout.Toggle(!HighQuality, new GUIContent("     Simple Quality Videos"), new UnityEngine.GUILayoutOption[0]);
            HighQuality = UnityEngine.GUILayout.Toggle(!nothq, new GUIContent("     High Quality Videos (*)"), new UnityEngine.GUILayoutOption[0]);
            UnityEngine.GUILayout.EndHorizontal();
            WantClearCache = UnityEngine.GUILayout.Toggle(WantClearCache, "     Clear Cache at Next Start", new UnityEngine.GUILayoutOption[0]);
            DirectAccesstoDataCard = UnityEngine.GUILayout.Toggle(DirectAccesstoDataCard, "     Direct Access to DATA Card", new UnityEngine.GUILayoutOption[0]);
            UnityEngine.GUILayout.Space(20);
            UnityEngine.GUILayout.EndVertical();
            UnityEngine.GUILayout.EndHorizontal();
            UnityEngine.GUILayout.Space(20);
            UnityEngine.GUILayout.BeginHorizontal(new UnityEngine.GUILayoutOption[0]);
            if (UgradeEnabled)
            {
                if (UnityEngine.GUILayout.Button("CHECK FOR UPDATES", new UnityEngine.GUILayoutOption[0]))
                {
                    gameObject.SendMessage("ApplicationDatasUpdate");
                    UgradeEnabled = false;
                }
                UnityEngine.GUILayout.Space(20);
            }
            // Saves and closes the panel the same way as the close button, then asks for the
            // presentation video.
            if (UnityEngine.GUILayout.Button("How to Use...", new UnityEngine.GUILayoutOption[0]))
            {
                ViewSettings = false;
                WritePrefs();
                gameObject.SendMessage("CloseFloatingPanel", false);
                gameObject.SendMessage("ViewPresentationVideo");
            }
            // Uses the same defaults as ReadPrefs but leaves the resolution alone. Only
            // sensitivityX is set; the slider line copies it to sensitivityY on the next panel
            // pass.
            if (UnityEngine.GUILayout.Button("RESET  SETTINGS  TO  DEFAULT  VALUES", new UnityEngine.GUILayoutOption[0]))
            {
                RuntimeServices.SetProperty(MouseLookX_script, "sensitivityX", 10.0f);
                RuntimeServices.SetProperty(OneClickAndGo_script, "MetersBySeconds", 1.0f);
                UnityEngine.AudioListener.volume = 0.8f;
                UnityEngine.QualitySettings.currentLevel = UnityEngine.QualityLevel.Beautiful;
                WantClearCache = false;
                DirectAccesstoDataCard = false;
                HighQuality = false;
                nothq = true;
            }
            UnityEngine.GUILayout.EndHorizontal();
            UnityEngine.GUILayout.Space(30);
            UnityEngine.GUI.DrawTexture(new Rect(20, 398, width, 1), WhiteLine, UnityEngine.ScaleMode.StretchToFill, false);
            UnityEngine.GUILayout.Space(36);
            UnityEngine.GUILayout.BeginHorizontal(new UnityEngine.GUILayoutOption[0]);
            UnityEngine.GUILayout.Space(300);
            // Closes the panel and saves without CloseFloatingPanel. It opens the floating panel
            // with true and asks the GUI_VIEWER object to show the credits.
            if (UnityEngine.GUILayout.Button("GENERAL TERMS & CREDITS", new UnityEngine.GUILayoutOption[0]))
            {
                ViewSettings = false;
                WritePrefs();
                gameObject.SendMessage("OpenFloatingPanel", true);
                UnityEngine.GameObject.Find("GUI_VIEWER").SendMessage("DisplayCredits");
            }
            UnityEngine.GUILayout.Space(300);
            UnityEngine.GUILayout.EndHorizontal();
            UnityEngine.GUILayout.Space(40);
            UnityEngine.GUILayout.BeginHorizontal(new UnityEngine.GUILayoutOption[0]);
            UnityEngine.GUILayout.Label("(*) requires high bandwidth connection (>1.5 Mb/s)", new GUIStyle(information), new UnityEngine.GUILayoutOption[0]);
            UnityEngine.GUILayout.Label("© Meldevex Bratavan Archives / Synetia Associés 2011", new GUIStyle(copyright), new UnityEngine.GUILayoutOption[0]);
            UnityEngine.GUILayout.EndHorizontal();
            UnityEngine.GUILayout.EndArea();
        }
    }

    /// <summary>
    /// In the editor the last bundle is released when play mode stops.
    /// </summary>
    public virtual void OnApplicationQuit()
    {
        if (UnityEngine.Application.isEditor)
            UnloadLastBundle();
    }

    /// <summary>
    /// Covers the current screen, fades to black over 2 s, then calls GoMediatheque on this object
    /// when the tween completes.
    /// </summary>
    public virtual void FadeScreenToBlack()
    {
        faderInOut.guiTexture.pixelInset = new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height);
        iTween.ValueTo(gameObject, iTween.Hash("from", TransparentColor, "to", BlackColor, "time", 2, "onupdate", "UpdateScreenFade", "onupdatetarget", gameObject, "oncomplete", "GoMediatheque", "oncompletetarget", gameObject));
    }

    public virtual void FadeScreenToTransparent()
    {
        faderInOut.guiTexture.pixelInset = new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height);
        iTween.ValueTo(gameObject, iTween.Hash("from", BlackColor, "to", TransparentColor, "time", 2, "onupdate", "UpdateScreenFade", "onupdatetarget", gameObject));
    }

    /// <summary>
    /// Cleanup for LastSceneName before the next room loads; rooms not listed need none. "Very"
    /// unloads its zones 1 to 11 and restores the skybox and 100 m far plane that DoDownload
    /// replaced when entering it.
    /// </summary>
    public virtual void SendQuitToScene()
    {
        string LEAVE = LastSceneName;
        if (LEAVE == "Very")
        {
            for (int i = 1; i < 12; i++)
                UnityEngine.GameObject.Find("ZONE " + i).SendMessage("UnloadBundle", true);
            UnityEngine.Camera.main.clearFlags = UnityEngine.CameraClearFlags.Skybox;
            UnityEngine.Camera.main.farClipPlane = 100.0f;
        }
        else if (LEAVE == "Mediatheque")
        {
            // When the next room is "Very", DoDownload has already set its solid-color, 20 m
            // camera, and this check keeps that setup in place.
            if (SceneName != "Very")
            {
                UnityEngine.Camera.main.clearFlags = UnityEngine.CameraClearFlags.Skybox;
                UnityEngine.Camera.main.farClipPlane = 100.0f;
            }
        }
        else if (LEAVE == "VG_GG")
        {
            UnityEngine.GameObject.Find("VideoRemoters/video1_trigger").SendMessage("QuitScene");
            UnityEngine.GameObject.Find("VideoRemoters/video2_trigger").SendMessage("QuitScene");
        }
        else if (LEAVE == "Friends")
        {
            UnityEngine.GameObject.Find("VignetteCelebritesA/videoTrigger").SendMessage("QuitScene");
            UnityEngine.GameObject.Find("VignetteCelebritesB/videoTrigger").SendMessage("QuitScene");
            UnityEngine.GameObject.Find("VignetteCelebritesC/videoTrigger").SendMessage("QuitScene");
            UnityEngine.GameObject.Find("VignetteCelebritesD/videoTrigger").SendMessage("QuitScene");
        }
        else if (LEAVE == "Events")
        {
            UnityEngine.GameObject.Find("VideoScreen").SendMessage("QuitScene");
        }
        else if (LEAVE == "Company")
        {
            UnityEngine.GameObject.Find("Video/VideoScreen").SendMessage("QuitScene");
        }
    }

    /// <summary>
    /// NextScene is read by index: element 0 is the config tag of the room, and element 1 is an
    /// optional ComeForm override, where null means the room being left.
    /// </summary>
    public virtual void StartDownload(object NextScene)
    {
        // Requests are ignored while a load is in progress. SceneLoading is cleared by
        // ScreenFadeIN (when not coming from the intro), by EndOfOpenningAnimation, by a failed
        // download, or by a request for the scene already shown.
        if (SceneLoading)
            return;
        // Hides the bottom bar and takes the lock before the fade, so a second request during the
        // 2-second fade is dropped.
        RuntimeServices.SetProperty(gameObject.GetComponent("OneClickAndGo"), "BottomBarVisible", false);
        SceneLoading = true;
        faderInOut.guiTexture.pixelInset = new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height);
        // DoDownload receives NextScene as the tween's completion parameter once the screen is
        // black.
        iTween.ValueTo(gameObject, iTween.Hash("from", TransparentColor, "to", BlackColor, "time", 2, "onupdate", "UpdateScreenFade", "onupdatetarget", gameObject, "oncomplete", "DoDownload", "oncompleteparams", NextScene, "oncompletetarget", gameObject));
    }

    /// <summary>
    /// Tween update callback that gets the interpolated color on each step.
    /// </summary>
    public virtual void UpdateScreenFade(UnityEngine.Color theColor)
    {
        faderInOut.guiTexture.color = theColor;
    }

    /// <summary>
    /// Fades in over 3 s. For any arrival but the intro the lock is released as the fade starts.
    /// </summary>
    public virtual void ScreenFadeIN()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", BlackColor, "to", TransparentColor, "time", 3, "onupdate", "UpdateScreenFade", "onupdatetarget", gameObject));
        if (ComeForm == "Intro")
        {
            UnityEngine.Camera.main.clearFlags = UnityEngine.CameraClearFlags.Skybox;
            UnityEngine.GameObject cameraIntro = UnityEngine.GameObject.Find("ToKeep/Visitor/FPC/Main Camera");
            UnityEngine.Vector3 DownStairsPos = UnityEngine.GameObject.Find("DownStairsPosition").transform.position;
            // MoveFrom starts the camera at DownStairsPosition and moves it to where it was
            // placed, over 8 s. EndOfOpenningAnimation then releases the lock.
            iTween.MoveFrom(cameraIntro, iTween.Hash("position", DownStairsPos, "easetype", "easeOutSine", "time", 8, "oncomplete", "EndOfOpenningAnimation", "oncompletetarget", gameObject));
            UnityEngine.GameObject MeldevexTitle = UnityEngine.GameObject.Find("ToKeep/MeldevexTitle");
            // The title fades over 3.5 s and is then destroyed by RemoveMeldevexTitle.
            iTween.FadeTo(MeldevexTitle, iTween.Hash("alpha", 0, "time", 3.5f, "oncomplete", "RemoveMeldevexTitle", "oncompletetarget", gameObject, "oncompleteparams", MeldevexTitle));
        }
        else
            SceneLoading = false;
    }

    /// <summary>
    /// On a first run the panel opens with SceneLoading still set and mouse look left as it was;
    /// otherwise both mouse looks are enabled and the lock is released.
    /// </summary>
    public virtual void EndOfOpenningAnimation()
    {
        UnityEngine.Screen.showCursor = true;
        if (FirstRun)
        {
            ViewSettings = true;
            gameObject.SendMessage("OpenFloatingPanel", false);
        }
        else
        {
            RuntimeServices.SetProperty(MouseLookX_script, "enabled", true);
            RuntimeServices.SetProperty(MouseLookY_script, "enabled", true);
            SceneLoading = false;
        }
    }

    /// <summary>
    /// Receives the title object passed as the fade's completion parameter.
    /// </summary>
    public virtual void RemoveMeldevexTitle(object MeldevexTitle)
    {
        UnityEngine.Object.Destroy((UnityEngine.Object)RuntimeServices.Coerce(MeldevexTitle, typeof(UnityEngine.Object)));
    }

    /// <summary>
    /// Coroutine started when the fade to black completes. It reads the room entry, leaves the old
    /// room, then loads the new bundle from the cache or the network.
    /// </summary>
    public virtual IEnumerator DoDownload(object NextScene)
    {
        dprogress = 0;
        // Element 0 of the request is the config tag to look up.
        string sceneTag = (string)RuntimeServices.Coerce(RuntimeServices.GetSlice(NextScene, string.Empty, new object[]{0}), typeof(string));
        string sceneUrl = mediasfolder + "scenes/" + xml.GetElementsByTagName(sceneTag).Item(0).Attributes["url"].Value;
        string audioUrl = mediasfolder + "audios/" + xml.GetElementsByTagName(sceneTag).Item(0).Attributes["sound"].Value;
        AudioVolume = UnityBuiltins.parseFloat(xml.GetElementsByTagName(sceneTag).Item(0).Attributes["soundvolume"].Value);
        // Cache version: a cached copy is reused only when both URL and vers match, so raising
        // vers in the config forces a new download.
        int bundleVersion = UnityBuiltins.parseInt(xml.GetElementsByTagName(sceneTag).Item(0).Attributes["vers"].Value);
        // A url ending in ".../Hall.unity3d" gives "Hall", which must also be the level name
        // LoadLevel finds in the bundle.
        SceneName = Path.GetFileNameWithoutExtension(sceneUrl);
        // Asking for the scene already shown loads nothing: the screen fades back in and the lock is
        // released.
        if (SceneName == LastSceneName)
        {
            FadeScreenToTransparent();
            SceneLoading = false;
            yield break;
        }
        // Set before SendQuitToScene so its Mediatheque branch can tell that "Very" handles the
        // camera itself.
        if (SceneName == "Very")
        {
            UnityEngine.Camera.main.clearFlags = UnityEngine.CameraClearFlags.SolidColor;
            UnityEngine.Camera.main.farClipPlane = 20.0f;
        }
        SendQuitToScene();
        // With no override, ComeForm becomes the room being left: from the Hall to another room it
        // is "Hall".
        if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(NextScene, string.Empty, new object[]{1}), null))
            ComeForm = LastSceneName;
        else
            ComeForm = (string)RuntimeServices.Coerce(RuntimeServices.GetSlice(NextScene, string.Empty, new object[]{1}), typeof(string));
        // This is updated only after SendQuitToScene and the ComeForm choice, both of which need
        // the old name. The room left is kept for a failed download to return to.
        string sceneLeft = LastSceneName;
        LastSceneName = SceneName;
        // The old bundle is released before the new one is fetched; Unload(false) keeps objects
        // already loaded, and UnloadUnusedAssets then frees whatever is no longer referenced.
        UnloadLastBundle();
        if (UnityEngine.Application.isEditor)
            UnityEngine.MonoBehaviour.print("------------------------->SCENE " + SceneName + " IsVersionCached=" + UnityEngine.Caching.IsVersionCached(sceneUrl, bundleVersion));
        download = UnityEngine.WWW.LoadFromCacheOrDownload(sceneUrl, bundleVersion);
        yield return download;
        if (download.error == null)
        {
            // Keeping the bundle makes its scene loadable by name and lets UnloadLastBundle
            // release it later.
            assetBundle = download.assetBundle;
            gameObject.SendMessage("StopTweens");
            UnityEngine.Application.LoadLevel(SceneName);
            // Rooms that share a sound URL keep it playing instead of restarting.
            if (audioUrl != LastAudioUrl)
            {
                LastAudioUrl = audioUrl;
                StartCoroutine(PlayAudio(audioUrl, AudioVolume));
            }
        }
        else
        {
            UnityEngine.MonoBehaviour.print("SCENE download failed. (Incorrect link?) " + sceneUrl);
            // The lock is released here, and the one-frame wait lets the null download take effect
            // before the room left is loaded again.
            download.Dispose();
            download = null;
            SceneLoading = false;
            gameObject.SendMessage("StopTweens");
            yield return null;
            // The visitor goes back to the room left, standing at the failed room's door (ComeForm),
            // and the names are set back so that room can be asked for again.
            ComeForm = SceneName;
            SceneName = LastSceneName = sceneLeft;
            UnityEngine.Application.LoadLevel(sceneLeft);
        }
        if (UnityEngine.Application.isEditor)
        {
            // spaceOccupied is integer bytes divided by 1048576 before scaling, so 3,500,000 bytes
            // gives 3, then 300000, and prints 3.
            float usedCache = UnityEngine.Mathf.Round((float)checked(UnityEngine.Caching.spaceOccupied / 1048576 * 100000)) / 100000;
            UnityEngine.MonoBehaviour.print("----------------CACHE STATUS------------------");
            UnityEngine.MonoBehaviour.print("Caching.spaceOccupied " + usedCache + "Mo");
        }
    }

    /// <summary>
    /// Does nothing when no bundle is held, so repeated calls are harmless.
    /// </summary>
    public virtual void UnloadLastBundle()
    {
        if (assetBundle != null)
        {
            assetBundle.Unload(false);
            assetBundle = null;
            UnityEngine.Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Runs after each LoadLevel; dropping the download hides the progress display in OnGUI.
    /// </summary>
    public virtual void OnLevelWasLoaded()
    {
        if (!RuntimeServices.EqualityOperator(download, null))
        {
            download.Dispose();
            download = null;
        }
    }

    /// <summary>
    /// Picks the channel not currently playing, so the first sound, with no current channel, goes
    /// to channel 0. A failed request prints a message and leaves the current sound playing.
    /// </summary>
    public virtual IEnumerator PlayAudio(object sound, object audioVolume)
    {
        if (CurrentChannel == AudioChannels[0])
            NewChannel = AudioChannels[1];
        else
            NewChannel = AudioChannels[0];
        WWW audioRequest = new WWW((string)RuntimeServices.Coerce(sound, typeof(string)));
        yield return audioRequest;
        if (audioRequest.error == null)
        {
            CurrentSound = audioRequest.audioClip;
            Sonorize(audioVolume);
        }
        else
        {
            UnityEngine.MonoBehaviour.print("Ogg vorbis SOUND download failed. (Incorrect link?) " + sound);
        }
    }

    /// <summary>
    /// Fades the current channel to zero, with EndFadeOut freeing its clip afterwards. It clears
    /// any clip left on the new channel, then starts the new clip there and fades it toward the
    /// room volume.
    /// </summary>
    public virtual void Sonorize(object AudioVolume)
    {
        if (CurrentChannel)
        {
            OldChannel = CurrentChannel;
            iTween.AudioTo(CurrentChannel, iTween.Hash("volume", 0, "time", AudioFadeTime, "easetype", "easeOutSine", "oncomplete", "EndFadeOut", "oncompletetarget", gameObject));
        }
        if (NewChannel.audio.clip)
        {
            NewChannel.audio.Stop();
            UnityEngine.Object.Destroy(NewChannel.audio.clip);
        }
        iTween.AudioTo(NewChannel, iTween.Hash("volume", AudioVolume, "time", AudioFadeTime, "easetype", "easeInOutSine"));
        CurrentChannel = NewChannel;
        CurrentChannel.audio.clip = CurrentSound;
        CurrentChannel.audio.Play();
    }

    /// <summary>
    /// Stops and destroys the clip of whichever channel was last stored in OldChannel.
    /// </summary>
    public virtual void EndFadeOut()
    {
        OldChannel.audio.Stop();
        UnityEngine.Object.Destroy(OldChannel.audio.clip);
    }

    /// <summary>
    /// Restores the current channel to the room volume after AudioFadeOUT, with no change of clip.
    /// </summary>
    public virtual void AudioFadeIN()
    {
        if (CurrentChannel)
        {
            iTween.AudioTo(CurrentChannel, iTween.Hash("volume", AudioVolume, "time", AudioFadeTime, "easetype", "easeInOutSine"));
        }
    }

    /// <summary>
    /// Fades over half of AudioFadeTime and frees nothing, so AudioFadeIN can bring the same clip
    /// back.
    /// </summary>
    public virtual void AudioFadeOUT()
    {
        if (CurrentChannel)
        {
            iTween.AudioTo(CurrentChannel, iTween.Hash("volume", 0, "time", AudioFadeTime / 2, "easetype", "easeInOutSine"));
        }
    }

    /// <summary>
    /// Clearing LastAudioUrl makes the next room start its sound even if it is the one that was
    /// playing before.
    /// </summary>
    public virtual void MediathequeAudioFadeOUT()
    {
        if (CurrentChannel)
        {
            OldChannel = CurrentChannel;
            LastAudioUrl = string.Empty;
            iTween.AudioTo(CurrentChannel, iTween.Hash("volume", 0, "time", AudioFadeTime, "easetype", "easeOutSine", "oncomplete", "EndFadeOut", "oncompletetarget", gameObject));
        }
    }
}
