/*
 * Implements a full-screen media viewer drawn with Unity's immediate-mode GUI. RequestMediaData
 * fetches an XML record, fills the title, text, aspect ratio and zoom flag from it, and picks a
 * loader from the media URL's extension. The loaders are GetImageInfo for a picture, GetVideoInfo
 * for a streamed movie and Get360Info for an asset bundle of frames, and each one puts its result
 * in Current_View. When a record is opened with the related flag, it also builds a strip of
 * related-document thumbnails, which LoadSlidesPictures fills one download at a time. OnGUI and
 * DoMyWindow then draw that shared state each pass. ClearMemory and ClearMediaMemory release the
 * previous media before the next one loads.
 */
using System;
using System.Collections;
using System.Xml;

using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[RequireComponent(typeof(AudioSource))]
[Serializable]
public class MediaGUI : MonoBehaviour
{
	/// <summary>
	/// Query URL for the current record, rebuilt on each RequestMediaData call from the library
	/// query base, "getfiche.php" and the ref and relatedkey parameters.
	/// </summary>
	private object dbURLRequest;

	public GUISkin WindowSkin;

	public GUIStyle TITLE_A;

	public GUIStyle TITLE_B;

	public GUIStyle text_video_player;

	public GUIStyle left_arrow;

	public GUIStyle right_arrow;

	public GUIStyle up_arrow;

	public GUIStyle down_arrow;

	public GUIStyle center_arrow;

	public GUIStyle turn_left;

	public GUIStyle turn_right;

	public GUIStyle ARROW_LEFT;

	public GUIStyle ARROW_RIGHT;

	public GUIStyle slider_son_horiz;

	public GUIStyle slider_son_thumb_horiz;

	public GUIStyle txt_pages_count;

	public Texture2D loadingImage;

	public Texture2D iconeAnimation;

	public Texture2D iconeVideo;

	/// <summary>
	/// The two wall cameras, looked up in RequestMediaData only when the mediatheque is active,
	/// then disabled while media is shown and re-enabled on close or failure.
	/// </summary>
	private object camA;

	private object camB;

	/// <summary>
	/// Thumbnail textures for the related-documents strip: slot 0 is the record opened with the
	/// related flag, and slot i (i ≥ 1) matches xmlRelated[i - 1].
	/// </summary>
	private Array SlidesPicture;

	/// <summary>
	/// Texture that DoMyWindow draws: a Texture2D for an image, a MovieTexture for a video, or one
	/// frame of texs for an asset bundle; while it is null the window shows download progress.
	/// </summary>
	private object Current_View;

	private object Current_Text;

	private object Current_Title;

	/// <summary>
	/// Pixel offsets added to the drawn image position; OnGUI clamps them to plus or minus half the
	/// window size times Zoom.
	/// </summary>
	private float shiftHorizontal;

	private float shiftVertical;

	/// <summary>
	/// Width-to-height ratio passed to DrawTexture; taken from the record's w and h attributes,
	/// then replaced by the movie's own size for videos.
	/// </summary>
	private float ImageRatio;

	/// <summary>
	/// Image scale between 1 and 3, set by the vertical slider and reset to 1 by every loader.
	/// </summary>
	private float Zoom = 1f;

	private float Volume = 1f;

	private Vector2 scrollPosition = Vector2.zero;

	private string AppPath;

	private object MyUrl;

	private string folder = string.Empty;

	/// <summary>
	/// Display mode: "video" selects the player controls, and any other value gets the zoom and
	/// rotation controls.
	/// </summary>
	private object GuiMode;

	public GUIStyle PANEL;

	public GUIStyle BTN_Pause;

	public GUIStyle BTN_Play;

	public GUIStyle BTN_Rewind;

	public GUIStyle BTN_Fullscreen;

	public GUIStyle BTN_Reduced;

	public Texture2D videoBarBackground;

	public Texture2D videoBarForeground;

	/// <summary>
	/// Window rectangle returned by GUI.Window on the previous pass; DoMyWindow and the shift
	/// clamps size the image from it.
	/// </summary>
	private Rect windowRect;

	private bool GUIActive;

	/// <summary>
	/// True while a wall neighbour is being fetched; it hides the strip and the window, shows
	/// loadingImage and blocks further wall arrow clicks until a loader or the failure path clears
	/// it.
	/// </summary>
	private bool waitForLoadingNewMedia;

	private bool ZoomEnabled;

	private bool RotationEnabled;

	/// <summary>
	/// Switches OnGUI to the large window with no side panel; toggled by the player's fullscreen
	/// button.
	/// </summary>
	private bool full;

	/// <summary>
	/// Strip slot drawn with the "toggle" style; clicking this slot does not reload it.
	/// </summary>
	private int Current_Content = -1;

	/// <summary>
	/// Main media download; each loader disposes the previous one before replacing it, and
	/// DoMyWindow reads its progress while nothing is shown.
	/// </summary>
	private WWW www;

	private WWW wwwDB;

	private string mediaUrl;

	private string thumbnailUrl;

	private float mediaDuration;

	/// <summary>
	/// Zero-based position in WallGenerator.xmlThumbnails, shown one-based in the pager label.
	/// </summary>
	private int currentIndexWall;

	private int indexWall;

	private int totalResults;

	private Component wallGenerator;

	/// <summary>
	/// Frames loaded from the asset bundle, stepped through by the rotation controls.
	/// </summary>
	private object[] texs;

	/// <summary>
	/// True only on a GUI pass where a turn button is held, so the rotation timer advances only
	/// while a button is pressed.
	/// </summary>
	private bool TextureRotator_ready;

	/// <summary>
	/// Index of the next bundle frame to show; it wraps within texs.
	/// </summary>
	private int cindex;

	private float t;

	private int TextureRotator_Direction = 1;

	private AssetBundle LastDownload;

	private int tot;

	/// <summary>
	/// Rotation speed: at 25 a new frame is chosen once t reaches 0.04 seconds.
	/// </summary>
	private int fps = 25;

	private int step = 1;

	/// <summary>
	/// Strip clicks are accepted only while this is true; the loaders set it false during their
	/// download and true again at the end.
	/// </summary>
	private bool unableToReload = true;

	/// <summary>
	/// Index of the first visible strip slot, moved by the strip's left and right arrows.
	/// </summary>
	private int SlideInc;

	private Texture2D tex;

	private XmlNodeList xmlRelated;

	/// <summary>
	/// Number of strip slots visible at once, at most 6.
	/// </summary>
	private int nbDisplayedSlides;

	/// <summary>
	/// Id and media type of strip slot 0, kept so that slot can be reopened after a related slot
	/// was shown.
	/// </summary>
	private string initID;

	private string initTypeMedia;

	private string typeMedia;

	/// <summary>
	/// Appended as the relatedkey parameter to every record query.
	/// </summary>
	public static string relatedkey;

	public virtual void Start()
	{
		SlidesPicture = new Array();
		Current_Content = 0;
	}

	public virtual void OnApplicationQuit()
	{
		ClearMemory();
	}

	/// <summary>
	/// Uses a 1600x900 reference layout scaled by screen size: at 1920x1080 both factors are 1.2,
	/// so the fullscreen window is 1680x1032 at (120, 24).
	/// </summary>
	public virtual void OnGUI()
	{
		if (!GUIActive)
		{
			return;
		}
		GUI.skin = WindowSkin;
		float num = (float)Screen.width / 1600f;
		float num2 = (float)Screen.height / 900f;
		GUILayout.BeginArea(new Rect(0f, 0f, Screen.width, Screen.height), string.Empty, PANEL);
		float num3;
		float num4;
		float num5;
		float num6;
		// Fullscreen mode sets only the window rectangle and skips the side panel, close button,
		// pager and strip.
		if (full)
		{
			num3 = 100f * num;
			num4 = 20f * num2;
			num5 = 1400f * num;
			num6 = 860f * num2;
		}
		else
		{
			num3 = 130f * num;
			num4 = 60f * num2;
			num5 = 730f * num;
			num6 = 780f * num2;
			GUILayout.BeginVertical();
			GUILayout.Space(60f * num2);
			GUILayout.BeginHorizontal(PANEL, GUILayout.Height(780f * num2));
			// Closing resets the viewer state, destroys the strip thumbnails and disposes the
			// download, then restores the wall cameras and search field, or tells the visitor
			// object to close its floating panel.
			if (GUI.Button(new Rect(checked(Screen.width - 96), 32f, 64f, 32f), "_close_", GUI.skin.GetStyle("CloseButton")))
			{
				GUIActive = false;
				waitForLoadingNewMedia = false;
				ClearMemory();
				Current_View = null;
				Current_Text = null;
				STATIC_Holder.GUIActive = false;
				RotationEnabled = false;
				ZoomEnabled = false;
				GuiMode = "picture";
				Current_Content = 0;
				SlideInc = 0;
				// The thumbnails are destroyed one by one before the array is cleared, because
				// clearing the array alone does not release Unity textures.
				int length = SlidesPicture.length;
				for (int i = 0; i < length; i = checked(i + 1))
				{
					object obj = SlidesPicture[i];
					if (!(obj is UnityEngine.Object))
					{
						obj = RuntimeServices.Coerce(obj, typeof(UnityEngine.Object));
					}
					UnityEngine.Object.Destroy((UnityEngine.Object)obj);
				}
				SlidesPicture.clear();
				xmlRelated = null;
				if (www != null)
				{
					www.Dispose();
					www = null;
				}
				unableToReload = true;
				if (MuseumController.MediathequeActive)
				{
					ShowWallCameras();
					displaySearchTextField(true);
				}
				else
				{
					GameObject.Find("ToKeep/Visitor").SendMessage("CloseFloatingPanel", true);
				}
			}
			// Pager over the wall results; an empty 40-pixel space stands in for a hidden arrow so
			// the label keeps its place.
			if (MuseumController.MediathequeActive)
			{
				GUILayout.BeginArea(checked(new Rect(Screen.width - 210, Screen.height - 64, 200f, 32f)), string.Empty, PANEL);
				GUILayout.BeginHorizontal(PANEL, GUILayout.Height(32f));
				if (currentIndexWall > 0)
				{
					if (GUILayout.Button(string.Empty, ARROW_LEFT, GUILayout.Height(40f), GUILayout.Width(40f)) && !waitForLoadingNewMedia)
					{
						currentIndexWall = checked(currentIndexWall - 1);
						waitForLoadingNewMedia = true;
						ClearMediaMemory();
						StartCoroutine_Auto(RequestMediaData(new object[2]
						{
							WallGenerator.xmlThumbnails[currentIndexWall].Attributes["id"].Value,
							true
						}));
					}
				}
				else
				{
					GUILayout.Space(40f);
				}
				// For example, currentIndexWall 0 and totalResults 12 show "1 / 12".
				GUILayout.Label(RuntimeServices.op_Addition(RuntimeServices.op_Addition(checked(currentIndexWall + 1), " / "), totalResults), txt_pages_count);
				if (currentIndexWall < checked(totalResults - 1))
				{
					if (GUILayout.Button(string.Empty, ARROW_RIGHT, GUILayout.Height(40f), GUILayout.Width(40f)) && !waitForLoadingNewMedia)
					{
						currentIndexWall = checked(currentIndexWall + 1);
						waitForLoadingNewMedia = true;
						ClearMediaMemory();
						StartCoroutine_Auto(RequestMediaData(new object[2]
						{
							WallGenerator.xmlThumbnails[currentIndexWall].Attributes["id"].Value,
							true
						}));
					}
				}
				else
				{
					GUILayout.Space(40f);
				}
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
			}
			if (!waitForLoadingNewMedia)
			{
				// The 860 space plus a 40-wide arrow equals the 900 space used when the arrow is
				// hidden, so the strip column stays aligned.
				if (SlideInc > 0)
				{
					GUILayout.Space(860f * num);
					GUILayout.BeginVertical();
					GUILayout.Space(24f);
					if (GUILayout.Button(string.Empty, ARROW_LEFT, GUILayout.Width(40f * num), GUILayout.Height(95f * num)))
					{
						SlideInc = checked(SlideInc - 1);
					}
					GUILayout.EndVertical();
				}
				else
				{
					GUILayout.Space(900f * num);
				}
				GUILayout.BeginVertical();
				GUILayout.Label("Related documents", TITLE_A);
				float num7 = 95f * num;
				GUILayout.BeginHorizontal();
				// Draws the visible window of slots, SlideInc through SlideInc + nbDisplayedSlides
				// - 1, each as a button showing its thumbnail.
				if (SlidesPicture.length > 0)
				{
					int i;
					for (i = checked(0 + SlideInc); i < checked(nbDisplayedSlides + SlideInc); i = checked(i + 1))
					{
						GUIStyle gUIStyle = (i != Current_Content) ? GUI.skin.GetStyle("Button") : GUI.skin.GetStyle("toggle");
						// A click reloads without the related flag, so the strip stays as built;
						// slot 0 reopens initID and slot i opens xmlRelated[i - 1].
						if (RuntimeServices.ToBool(RuntimeServices.Invoke(typeof(GUILayout), "Button", new object[] { SlidesPicture[i], gUIStyle, GUILayout.Width(num7), GUILayout.Height(num7) })) && unableToReload && Current_Content != i)
						{
							Current_Content = i;
							if (i == 0)
							{
								StartCoroutine_Auto(RequestMediaData(new object[2]
								{
									initID,
									false
								}));
							}
							else
							{
								StartCoroutine_Auto(RequestMediaData(new object[2]
								{
									xmlRelated[checked(i - 1)].Attributes["id"].Value,
									false
								}));
							}
						}
						// Draws a type icon over the button just laid out: videos and animations
						// get one, and images get none.
						Rect lastRect = GUILayoutUtility.GetLastRect();
						Texture2D image = null;
						string text2;
						if (i != 0)
						{
							text2 = xmlRelated[checked(i - 1)].Attributes["tm"].Value;
						}
						else
						{
							text2 = initTypeMedia;
						}
						string a = text2;
						if (a == "Image")
						{
						}
						else if (a == "Vidéo")
						{
							image = iconeVideo;
						}
						else if (a == "Animation")
						{
							image = iconeAnimation;
						}
						if ((bool)image)
						{
							GUI.DrawTexture(lastRect, image);
						}
					}
				}
				GUILayout.EndHorizontal();
				GUILayout.Space(40f * num2);
				UnityRuntimeServices.Invoke(typeof(GUILayout), "Label", new object[] { Current_Title, TITLE_B }, typeof(MonoBehaviour));
				GUILayout.Space(40f * num2);
				// The description scrolls inside a column six thumbnails wide.
				scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(num7 * 6f));
				UnityRuntimeServices.Invoke(typeof(GUILayout), "Label", new object[] { Current_Text, GUILayout.ExpandWidth(false) }, typeof(MonoBehaviour));
				GUILayout.EndScrollView();
				// Zoom and rotation controls are laid out only when the mode is not "video".
				if (!RuntimeServices.EqualityOperator(GuiMode, "video"))
				{
					GUILayout.BeginVertical();
					GUILayout.Space(16f);
					if (ZoomEnabled)
					{
						GUILayout.Space(16f);
						// Slider arguments run top to bottom, so the top end is 3 and the bottom
						// end is 1.
						Zoom = GUILayout.VerticalSlider(Zoom, 3f, 1f);
						GUILayout.BeginHorizontal();
						GUILayout.Space(24f);
						if (GUILayout.RepeatButton(string.Empty, up_arrow))
						{
							// RepeatButton returns true on each GUI pass while held, so the offset
							// keeps growing by Zoom * 3 pixels per pass.
							shiftVertical += Zoom * 3f;
						}
						GUILayout.EndHorizontal();
						GUILayout.BeginHorizontal();
						GUILayout.Space(8f);
						if (GUILayout.RepeatButton(string.Empty, left_arrow))
						{
							shiftHorizontal += Zoom * 3f;
						}
						if (GUILayout.Button(string.Empty, center_arrow))
						{
							shiftHorizontal = 0f;
							shiftVertical = 0f;
							Zoom = 1f;
						}
						if (GUILayout.RepeatButton(string.Empty, right_arrow))
						{
							shiftHorizontal -= Zoom * 3f;
						}
						GUILayout.EndHorizontal();
						GUILayout.BeginHorizontal();
						GUILayout.Space(24f);
						if (GUILayout.RepeatButton(string.Empty, down_arrow))
						{
							shiftVertical -= Zoom * 3f;
						}
						GUILayout.EndHorizontal();
					}
					// Applied on every pass, including keyboard shifts from DoMyWindow; with a
					// window width of 730 and Zoom 2, shiftHorizontal stays within -730 to 730.
					shiftHorizontal = Mathf.Clamp(shiftHorizontal, (0f - (windowRect.width / 2f)) * Zoom, windowRect.width / 2f * Zoom);
					shiftVertical = Mathf.Clamp(shiftVertical, (0f - (windowRect.height / 2f)) * Zoom, windowRect.height / 2f * Zoom);
					// When the direction flips, cindex moves one step toward the new direction
					// before the next frame is chosen.
					if (RotationEnabled && !RuntimeServices.EqualityOperator(Current_View, null))
					{
						TextureRotator_ready = false;
						GUILayout.BeginHorizontal();
						if (GUILayout.RepeatButton(string.Empty, turn_right))
						{
							TextureRotator_ready = true;
							if (TextureRotator_Direction != -1)
							{
								cindex = checked(cindex - 1);
								TextureRotator_Direction = -1;
							}
						}
						GUILayout.Space(16f);
						if (GUILayout.RepeatButton(string.Empty, turn_left))
						{
							TextureRotator_ready = true;
							if (TextureRotator_Direction != 1)
							{
								cindex = checked(cindex + 1);
								TextureRotator_Direction = 1;
							}
						}
						GUILayout.EndHorizontal();
						if (TextureRotator_ready)
						{
							// Forward wraps by modulus, so with tot 36 an index of 36 becomes 0;
							// backward wraps -1 to tot - 1, here 35.
							t += Time.deltaTime;
							if (!(t < 1f / fps))
							{
								if (TextureRotator_Direction > 0)
								{
									cindex %= tot;
								}
								else if (cindex < 0)
								{
									cindex = checked(tot - 1);
								}
								Current_View = texs[cindex];
								cindex = checked(cindex + step * TextureRotator_Direction);
								t = 0f;
							}
						}
					}
					GUILayout.EndVertical();
				}
				GUILayout.EndVertical();
				// The right arrow appears while slots remain past the visible window; 40 + 90
				// equals the 130 space used without it.
				if (checked(SlideInc + nbDisplayedSlides) < SlidesPicture.length)
				{
					GUILayout.BeginVertical();
					GUILayout.Space(24f);
					if (GUILayout.Button(string.Empty, ARROW_RIGHT, GUILayout.Width(40f * num), GUILayout.Height(95f * num)))
					{
						SlideInc = checked(SlideInc + 1);
					}
					GUILayout.EndVertical();
					GUILayout.Space(90f * num);
				}
				else
				{
					GUILayout.Space(130f * num);
				}
			}
			else
			{
				// Centred horizontally; dividing by 2.5 puts it above the centre, so a 100-pixel
				// image on a 900-pixel screen sits at y 320 instead of 400.
				Rect position = checked(new Rect((Screen.width - loadingImage.width) / 2, (Screen.height - loadingImage.height) / 2.5f, loadingImage.width, loadingImage.height));
				GUI.Label(position, loadingImage);
			}
			GUILayout.EndHorizontal();
			GUILayout.EndVertical();
		}
		if (!waitForLoadingNewMedia)
		{
			// The window is drawn in both layouts but not during a wall fetch; its returned
			// rectangle is stored for the next pass.
			windowRect = GUI.Window(0, new Rect(num3, num4, num5, num6), windowId => DoMyWindow(), string.Empty);
		}
		GUILayout.EndArea();
	}

	/// <summary>
	/// Disables the wall cameras only when the mediatheque is active, the only case in which
	/// RequestMediaData looks them up.
	/// </summary>
	public virtual void HideWallCameras()
	{
		if (MuseumController.MediathequeActive)
		{
			RuntimeServices.SetProperty(camA, "enabled", false);
			RuntimeServices.SetProperty(camB, "enabled", false);
		}
	}

	public virtual void ShowWallCameras()
	{
		RuntimeServices.SetProperty(camA, "enabled", true);
		RuntimeServices.SetProperty(camB, "enabled", true);
	}

	/// <summary>
	/// Resets the current record and the strip and disposes both downloads, but leaves GUIActive
	/// and the wall fetch flag alone; used before loading a wall neighbour and on a failed query.
	/// </summary>
	public virtual void ClearMediaMemory()
	{
		// Runs first, while GuiMode still holds the old mode, so a playing video is stopped before
		// the mode is reset to "picture".
		ClearMemory();
		Current_View = null;
		Current_Text = null;
		RotationEnabled = false;
		ZoomEnabled = false;
		GuiMode = "picture";
		Current_Content = 0;
		SlideInc = 0;
		xmlRelated = null;
		int length = SlidesPicture.length;
		for (int i = 0; i < length; i = checked(i + 1))
		{
			object obj = SlidesPicture[i];
			if (!(obj is UnityEngine.Object))
			{
				obj = RuntimeServices.Coerce(obj, typeof(UnityEngine.Object));
			}
			UnityEngine.Object.Destroy((UnityEngine.Object)obj);
		}
		SlidesPicture.clear();
		if (www != null)
		{
			www.Dispose();
			www = null;
		}
		if (wwwDB != null)
		{
			wwwDB.Dispose();
			wwwDB = null;
		}
	}

	/// <summary>
	/// Releases only the media payload, and releases a video only if GuiMode is "video" at call
	/// time: the audio stops and the movie's clip and texture are destroyed immediately.
	/// </summary>
	public virtual void ClearMemory()
	{
		if (RuntimeServices.EqualityOperator(GuiMode, "video"))
		{
			audio.Stop();
			if (RuntimeServices.ToBool(Current_View))
			{
				UnityRuntimeServices.Invoke(Current_View, "Stop", new object[0], typeof(MonoBehaviour));
				object obj = UnityRuntimeServices.GetProperty(Current_View, "audioClip");
				if (!(obj is UnityEngine.Object))
				{
					obj = RuntimeServices.Coerce(obj, typeof(UnityEngine.Object));
				}
				UnityEngine.Object.DestroyImmediate((UnityEngine.Object)obj);
				object obj2 = Current_View;
				if (!(obj2 is UnityEngine.Object))
				{
					obj2 = RuntimeServices.Coerce(obj2, typeof(UnityEngine.Object));
				}
				UnityEngine.Object.DestroyImmediate((UnityEngine.Object)obj2, true);
			}
		}
		if ((UnityEngine.Object)LastDownload != (UnityEngine.Object)null)
		{
			// Unload(true) also unloads the frames loaded from the bundle, so texs is emptied so
			// that no frames are left in it.
			LastDownload.Unload(true);
			LastDownload = null;
			texs = new object[0];
		}
		UnityEngine.Object.Destroy(tex);
	}

	/// <summary>
	/// Downloads the asset bundle at mediaUrl, loads every Texture2D in it as rotation frames and
	/// shows the first one.
	/// </summary>
	public virtual IEnumerator Get360Info()
    {
        if (MuseumController.MediathequeActive)
        {
            HideWallCameras();
        }
        ClearMemory();
        unableToReload = false;
        STATIC_Holder.GUIActive = true;
        displaySearchTextField(false);
        GUIActive = true;
        waitForLoadingNewMedia = false;
        Current_View = null;
        RotationEnabled = false;
        Zoom = 1f;
        shiftHorizontal = 0f;
        shiftVertical = 0f;
        if (www != null)
        {
            // The previous download is disposed before being replaced.
            www.Dispose();
        }
        www = new WWW(mediaUrl);
        yield return www;
        if (www != null && www.isDone && www.error == null)
        {
            LastDownload = www.assetBundle;
            texs = LastDownload.LoadAll(typeof(Texture2D));
            tot = texs.Length;
            cindex = 0;
            Current_View = texs[cindex];
            RotationEnabled = true;
        }
        // Set whether or not the bundle loaded, so related slides can be clicked again either way.
        unableToReload = true;
    }

	/// <summary>
	/// Streams the movie at mediaUrl and plays its audio through this object's AudioSource, looping
	/// the picture.
	/// </summary>
	public virtual IEnumerator GetVideoInfo()
	{
		if (MuseumController.MediathequeActive)
		{
			HideWallCameras();
		}
		ClearMemory();
		unableToReload = false;
		STATIC_Holder.GUIActive = true;
		RotationEnabled = false;
		ZoomEnabled = false;
		displaySearchTextField(false);
		GUIActive = true;
		waitForLoadingNewMedia = false;
		Current_View = null;
		Zoom = 1f;
		shiftHorizontal = 0f;
		shiftVertical = 0f;
		// With high quality on, "_hq" goes before the last slash: "videos/clip.ogv" splits into
		// "videos" and "/clip.ogv", giving "videos_hq/clip.ogv".
		int num = mediaUrl.LastIndexOf("/");
		string str = mediaUrl.Substring(0, num);
		string str2 = mediaUrl.Substring(num, checked(mediaUrl.Length - num));
		mediaUrl = str;
		if (MuseumController.HighQuality)
		{
			mediaUrl = RuntimeServices.op_Addition(mediaUrl, "_hq");
		}
		mediaUrl = RuntimeServices.op_Addition(mediaUrl, str2);
		if (www != null)
		{
			www.Dispose();
		}
		www = new WWW(mediaUrl);
		MovieTexture movieTexture = www.movie;
		// Polls readiness instead of waiting for the whole download, so playback starts while the
		// movie is still streaming; a failed download ends the wait.
		while (!movieTexture.isReadyToPlay && www != null && www.error == null)
		{
			yield return null;
		}
		if (www != null && www.error == null)
		{
			// The aspect ratio comes from the movie itself, and mediaDuration falls back to the
			// movie's length only when the record gave none.
			ImageRatio = UnityBuiltins.parseFloat(movieTexture.width) / UnityBuiltins.parseFloat(movieTexture.height);
			if (mediaDuration <= 0f)
			{
				mediaDuration = movieTexture.duration;
			}
			Current_View = movieTexture;
			RuntimeServices.SetProperty(Current_View, "loop", true);
			audio.clip = movieTexture.audioClip;
			movieTexture.Play();
			audio.Play();
		}
		unableToReload = true;
	}

	/// <summary>
	/// Downloads the image at mediaUrl into a new texture that ClearMemory later destroys.
	/// </summary>
	public virtual IEnumerator GetImageInfo()
    {
        if (MuseumController.MediathequeActive)
        {
            HideWallCameras();
        }
        ClearMemory();
        unableToReload = false;
        STATIC_Holder.GUIActive = true;
        displaySearchTextField(false);
        GUIActive = true;
        waitForLoadingNewMedia = false;
        RotationEnabled = false;
        Zoom = 1f;
        shiftHorizontal = 0f;
        shiftVertical = 0f;
        if (www != null)
        {
            www.Dispose();
        }
        www = new WWW(mediaUrl);
        yield return www;
        if (www != null && www.isDone && www.error == null)
        {
            // The 4x4 size is a placeholder; LoadImageIntoTexture resizes the texture to the
            // downloaded image.
            tex = new Texture2D(4, 4, TextureFormat.RGB24, false);
            www.LoadImageIntoTexture(tex);
            Current_View = tex;
        }
        // Set whether or not the image loaded, so related slides can be clicked again either way.
        unableToReload = true;
    }

	/// <summary>
	/// The params array holds the id at index 0 and the related flag at index 1, and may hold a
	/// wall index at 2 and a result count at 3; for example {id, true, 3, 12} shows the pager as "4
	/// / 12".
	/// </summary>
	public virtual IEnumerator RequestMediaData(object @params)
    {
        ClearMemory();
        dbURLRequest = RuntimeServices.op_Addition(MuseumController.libraryQuery, "getfiche.php");
        if (MuseumController.MediathequeActive)
        {
            camA = (Camera)GameObject.Find("visitor/Wall Camera").GetComponent(typeof(Camera));
            camB = (Camera)GameObject.Find("visitor/Wall Camera/Interface Text Camera").GetComponent(typeof(Camera));
            if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(@params, "length"), 2)))
            {
                indexWall = RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(@params, string.Empty, new object[] { 2 }));
                currentIndexWall = indexWall;
            }
            if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(@params, "length"), 3)))
            {
                totalResults = RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(@params, string.Empty, new object[] { 3 }));
            }
            GameObject gameObject = GameObject.Find("Photo Wall Generator");
            if ((bool)gameObject)
            {
                wallGenerator = gameObject.GetComponent("WallGenerator");
            }
        }
        string id = (string)RuntimeServices.GetSlice(@params, string.Empty, new object[] { 0 });
        bool related = RuntimeServices.UnboxBoolean(RuntimeServices.GetSlice(@params, string.Empty, new object[] { 1 }));
        // A related request makes this record strip slot 0.
        if (related)
        {
            initID = id;
        }
        XmlDocument xmlResult = null;
        dbURLRequest = RuntimeServices.InvokeBinaryOperator("op_Addition", dbURLRequest, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("?ref=", id), "&relatedkey="), relatedkey));
        wwwDB = new WWW((string)dbURLRequest);
        yield return wwwDB;
        if (wwwDB != null && wwwDB.isDone && wwwDB.error == null)
        {
            xmlResult = new XmlDocument();
            // A null resolver keeps the parser from fetching external DTDs or entities named in
            // the response.
            xmlResult.XmlResolver = null;
            xmlResult.LoadXml(wwwDB.text);
            wwwDB.Dispose();
            wwwDB = null;
            XmlNode rootNode = xmlResult.GetElementsByTagName("db").Item(0);
            typeMedia = rootNode.Attributes["type"].Value;
            // This mode is provisional; the extension check below sets typeMedia and GuiMode again
            // for jpg, ogg/ogv and unity3d URLs.
            if (typeMedia == "360")
            {
                GuiMode = "picture";
            }
            else
            {
                GuiMode = typeMedia;
            }
            if (related)
            {
                initTypeMedia = typeMedia;
            }
            mediaUrl = rootNode.Attributes["url"].Value;
            thumbnailUrl = rootNode.Attributes["urltb"].Value;
            if (rootNode.Attributes["duration"] != null)
            {
                mediaDuration = UnityBuiltins.parseFloat(rootNode.Attributes["duration"].Value);
            }
            else
            {
                // A record without a duration takes the movie's own once it is ready.
                mediaDuration = 0f;
            }
            XmlNode desc = xmlResult.GetElementsByTagName("desc").Item(0);
            Current_Text = desc.InnerText;
            XmlNode title = xmlResult.GetElementsByTagName("title").Item(0);
            Current_Title = title.InnerText;
            // For example, w 1600 and h 900 give a ratio of about 1.78.
            ImageRatio = UnityBuiltins.parseFloat(rootNode.Attributes["w"].Value) / UnityBuiltins.parseFloat(rootNode.Attributes["h"].Value);
            // Zoom is enabled only when the attribute is exactly "true".
            ZoomEnabled = (rootNode.Attributes["zoom"].Value == "true" ? true : false);
            if (related)
            {
                // Slot 0 and one slot per related "media" node get 4x4 placeholders that
                // LoadSlidesPictures fills.
                SlidesPicture[0] = new Texture2D(4, 4, TextureFormat.DXT1, false);
                xmlRelated = xmlResult.GetElementsByTagName("media");
                // Three related nodes give 4 visible slots; five or more give 6.
                nbDisplayedSlides = ((xmlRelated.Count < 5) ? checked(xmlRelated.Count + 1) : 6);
                for (int i = 0; i < xmlRelated.Count; i = checked(i + 1))
                {
                    SlidesPicture[checked(i + 1)] = new Texture2D(4, 4, TextureFormat.DXT1, false);
                }
                StartCoroutine_Auto(LoadSlidesPictures());
            }
            // The extension is the text after the last dot, so "a/b.JPG" gives "JPG"; any other
            // extension starts no loader.
            int num = checked(mediaUrl.LastIndexOf(".") + 1);
            string a = mediaUrl.Substring(num, checked(mediaUrl.Length - num));
            if (!(a == "jpg") && !(a == "JPG"))
            {
                if (!(a == "ogg") && !(a == "OGG") && !(a == "ogv") && !(a == "OGV"))
                {
                    if (a == "UNITY3D" || a == "unity3d")
                    {
                        typeMedia = "Animation";
                        GuiMode = "picture";
                        StartCoroutine_Auto(Get360Info());
                    }
                }
                else
                {
                    typeMedia = "Vidéo";
                    GuiMode = "video";
                    StartCoroutine_Auto(GetVideoInfo());
                }
            }
            else
            {
                typeMedia = "Image";
                GuiMode = "picture";
                StartCoroutine_Auto(GetImageInfo());
            }
        }
        else
        {
            // On a failed query the viewer prints diagnostics only in the editor, then shuts down
            // the same way the close button does.
            if (Application.isEditor)
            {
                MonoBehaviour.print("ERROR ?");
                if (wwwDB != null && !string.IsNullOrEmpty(wwwDB.error))
                {
                    MonoBehaviour.print(RuntimeServices.op_Addition("ERROR : ", wwwDB.error));
                }
                MonoBehaviour.print(RuntimeServices.InvokeBinaryOperator("op_Addition", "dbURLRequest = ", dbURLRequest));
            }
            ClearMediaMemory();
            STATIC_Holder.GUIActive = false;
            GUIActive = false;
            displaySearchTextField(true);
            waitForLoadingNewMedia = false;
            unableToReload = true;
            if (MuseumController.MediathequeActive)
            {
                ShowWallCameras();
            }
            else
            {
                GameObject.Find("ToKeep/Visitor").SendMessage("CloseFloatingPanel", true);
            }
        }
    }

	/// <summary>
	/// Fills the strip sequentially: first the current record's thumbnail into slot 0, then each
	/// related node's url into slot m + 1.
	/// </summary>
	public virtual IEnumerator LoadSlidesPictures()
    {
        string urlSlidePic = null;
        WWW wwwSlide = null;
        wwwSlide = new WWW(thumbnailUrl);
        yield return wwwSlide;
        if (wwwSlide != null && wwwSlide.isDone && wwwSlide.error == null && SlidesPicture.length > 0)
        {
            WWW wWW = wwwSlide;
            object obj = SlidesPicture[0];
            if (!(obj is Texture2D))
            {
                obj = RuntimeServices.Coerce(obj, typeof(Texture2D));
            }
            wWW.LoadImageIntoTexture((Texture2D)obj);
        }
        // The request is disposed whether or not its image loaded.
        wwwSlide.Dispose();
        wwwSlide = null;
        if (xmlRelated != null)
        {
            XmlNodeList related = xmlRelated;
            int nbTb = related.Count;
            int m = 0;
            while (m < nbTb)
            {
                urlSlidePic = related[m].Attributes["url"].Value;
                wwwSlide = new WWW(urlSlidePic);
                yield return wwwSlide;
                // The strip may have been cleared or rebuilt while waiting, so the list is checked
                // against the one this loader fills and the slot index against the current length.
                if (wwwSlide != null && wwwSlide.isDone && wwwSlide.error == null && xmlRelated == related && SlidesPicture != null && SlidesPicture.length > 0 && checked(m + 1) < SlidesPicture.length)
                {
                    WWW wWW2 = wwwSlide;
                    object obj2 = SlidesPicture[checked(m + 1)];
                    if (!(obj2 is Texture2D))
                    {
                        obj2 = RuntimeServices.Coerce(obj2, typeof(Texture2D));
                    }
                    wWW2.LoadImageIntoTexture((Texture2D)obj2);
                }
                wwwSlide.Dispose();
                wwwSlide = null;
                // Stops when the panel is closed, or when ClearMediaMemory drops the related list or
                // another result replaces it.
                if (!GUIActive)
                {
                    break;
                }
                if (xmlRelated != related)
                {
                    break;
                }
                m = checked(m + 1);
            }
        }
    }

	/// <summary>
	/// Enables or disables the "SearchField" component on the "User Interface" object, doing
	/// nothing if that object is not found.
	/// </summary>
	public virtual void displaySearchTextField(object display)
	{
		GameObject gameObject = GameObject.Find("User Interface");
		if ((bool)gameObject)
		{
			RuntimeServices.SetProperty(gameObject.GetComponent("SearchField"), "enabled", display);
		}
	}

	/// <summary>
	/// Converts the value to a whole number, then splits minutes and hours off from the right: 3725
	/// gives 62 minutes and 05 seconds, then 1 hour and 02 minutes, so the result is "1:02:05".
	/// </summary>
	public virtual string ConvertSecondsToHMS(object secs)
	{
		secs = UnityRuntimeServices.Invoke(typeof(UnityBuiltins), "parseInt", new object[] { secs }, typeof(MonoBehaviour));
		Array array = new Array(new object[3]
		{
			0,
			0,
			secs
		});
		// Only minutes and seconds are zero-padded; the hours field is left as is.
		for (int i = 2; i > 0; i = checked(i - 1))
		{
			array[checked(i - 1)] = Mathf.Floor(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Division", array[i], 60)));
			array[i] = RuntimeServices.InvokeBinaryOperator("op_Modulus", array[i], 60);
			if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", array[i], 10)))
			{
				array[i] = RuntimeServices.InvokeBinaryOperator("op_Addition", "0", array[i]);
			}
		}
		return array.Join(":");
	}

	/// <summary>
	/// Draws the window body: the current media, plus a player bar in video mode, or a loading
	/// percentage while nothing is shown.
	/// </summary>
	public virtual void DoMyWindow()
    {
        if (RuntimeServices.ToBool(Current_View))
        {
            if (!RuntimeServices.EqualityOperator(GuiMode, "video"))
            {
                // The Horizontal and Vertical input axes pan the image, scaled by Zoom; OnGUI
                // clamps the result on its next pass.
                shiftHorizontal += Input.GetAxis("Horizontal") * Zoom;
                shiftVertical += Input.GetAxis("Vertical") * Zoom;
            }
            // The scaled image stays centred before the shift: with width 730 and Zoom 2 it is
            // 1460 wide and starts at shiftHorizontal - 365.
            Rect position = new Rect(shiftHorizontal + (windowRect.width / 2f + windowRect.width * Zoom / -2f), shiftVertical + (windowRect.height / 2f + windowRect.height * Zoom / -2f), windowRect.width * Zoom, windowRect.height * Zoom);
			object obj = Current_View;
			if (!(obj is Texture))
			{
				obj = RuntimeServices.Coerce(obj, typeof(Texture));
			}
			GUI.DrawTexture(position, (Texture)obj, ScaleMode.ScaleToFit, true, ImageRatio);
			object a = GuiMode;
            if (RuntimeServices.EqualityOperator(a, "video"))
            {
                GUI.Box(new Rect(0f, windowRect.height - 60f, windowRect.width, 60f), string.Empty, PANEL);
                int num = 10;
                float num2 = windowRect.height - 55f;
                // Rewind is Stop followed by Play, which restarts the movie from the start.
                if (GUI.Button(new Rect((float)num, num2, 50f, 50f), string.Empty, BTN_Rewind))
                {
                    UnityRuntimeServices.Invoke(Current_View, "Stop", new object[0], typeof(MonoBehaviour));
                    UnityRuntimeServices.Invoke(Current_View, "Play", new object[0], typeof(MonoBehaviour));
                }
                GUIStyle gUIStyle;
                if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(Current_View, "isPlaying")))
                {
                    gUIStyle = BTN_Pause;
                }
                else
                {
                    gUIStyle = BTN_Play;
                }
                num = checked(num + 50);
                num2 += 10f;
                // Pauses when playing; otherwise it restarts when the audio time is zero and
                // resumes when it is not.
                if (GUI.Button(new Rect((float)num, num2, 30f, 30f), string.Empty, gUIStyle))
                {
                    if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(Current_View, "isPlaying")))
                    {
                        UnityRuntimeServices.Invoke(Current_View, "Pause", new object[0], typeof(MonoBehaviour));
                    }
                    else if (audio.time == 0f)
                    {
                        UnityRuntimeServices.Invoke(Current_View, "Stop", new object[0], typeof(MonoBehaviour));
                        UnityRuntimeServices.Invoke(Current_View, "Play", new object[0], typeof(MonoBehaviour));
                    }
                    else
                    {
                        UnityRuntimeServices.Invoke(Current_View, "Play", new object[0], typeof(MonoBehaviour));
                    }
                }
                num = checked(num + 60);
                num2 = checked(num2 + 14);
                // The bar fills the space before the time label: by this point num is 120, so a
                // 730-wide window gives a 250-pixel bar.
                float val = windowRect.width - 170f - 150f - (float)num - 40f;
                // The modulus keeps a looping video inside one period: 30 seconds of 120 fills
                // 62.5 of 250 pixels.
                float num3 = val * (audio.time % mediaDuration / mediaDuration);
                GUI.DrawTexture(new Rect((float)num, num2, val, 5f), videoBarBackground, ScaleMode.StretchToFill, true, 0f);
                GUI.DrawTexture(new Rect((float)num, num2, num3, 5f), videoBarForeground, ScaleMode.StretchToFill, true, 0f);
                num = checked((int)(windowRect.width - 170f - 150f));
                num2 = windowRect.height - 37f;
                GUI.Label(new Rect((float)num, num2, 150f, 60f), RuntimeServices.op_Addition(RuntimeServices.op_Addition(ConvertSecondsToHMS(audio.time % mediaDuration), " | "), ConvertSecondsToHMS(mediaDuration)), text_video_player);
                num = checked((int)(windowRect.width - 170f));
                num2 = windowRect.height - 36f;
                // The slider value is applied to the AudioSource on every pass.
                Volume = GUI.HorizontalSlider(new Rect((float)num, num2, 97f, 16f), Volume, 0f, 1f, slider_son_horiz, slider_son_thumb_horiz);
                audio.volume = Volume;
                num = checked((int)(windowRect.width - 48f));
                num2 = windowRect.height - 42f;
                if (GUI.Button(new Rect((float)num, num2, 22f, 22f), string.Empty, (!full) ? BTN_Reduced : BTN_Fullscreen))
                {
                    full = !full;
                }
            }
        }
        else
        {
            // Progress is shown as a whole percentage: 0.42 displays "LOADING 42/100".
            GUI.Box(new Rect(0f, 0f, windowRect.width, windowRect.height), RuntimeServices.op_Addition(RuntimeServices.op_Addition("LOADING ", Mathf.Round(100f * www.progress)), "/100"));
        }
    }
}
