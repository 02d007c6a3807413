/*
 * Drives click-to-move navigation through the rooms and the overlay GUI around it. Each LateUpdate
 * casts a ray from the mouse through StandardCamera, sorts the hit by collider tag (and, for
 * textured objects, by texture alpha through CheckIfPointsIsAlpha), and on a quick click tweens
 * this object and FPC toward the hit with iTween. The tween's oncomplete names EndLoadScene,
 * EndMoveAndShowGUI or EndMove, which choose the follow-up: a scene change, the info bar, or just
 * settling onto the ground. OnGUI draws the room map, the bottom info bar for the chosen object
 * and a custom cursor, reading flags such as running, BottomBarVisible, MapIsActive and
 * RaycastIsLocked that the movement code also sets. Object titles come from an XML catalogue that
 * GetXMLdatas loads at Start and ApplicationDatasUpdate can replace, and many effects go out by
 * SendMessage or through static MuseumController flags.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;
using System.Xml;
using System.IO;
using UnityScript.Lang;

[Serializable]
public class OneClickAndGo : MonoBehaviour
{
	/// <summary>
	/// Object catalogue. Lookups use elements named "ref_" plus currentObjId and read their "l"
	/// attribute as the title; until GetXMLdatas has loaded it, every such lookup finds nothing.
	/// </summary>
	private XmlDocument xml_datas;
	public GameObject FPC;
	/// <summary>
	/// Base travel speed. A MoveTo lasts hit distance divided by this, so 6 units at 0.5 take 12
	/// seconds; doors and objects use four times this speed, which makes the same trip 3 seconds.
	/// </summary>
	public float MetersBySeconds;
	/// <summary>
	/// Layer mask for the second RaycastAll in CheckIfPointsIsAlpha, which collects the objects
	/// that can be picked.
	/// </summary>
	public LayerMask ZoomableLayer;
	/// <summary>
	/// The nearest hit on these layers caps how far CheckIfPointsIsAlpha looks for pickable
	/// objects, so items behind a wall are not picked.
	/// </summary>
	public LayerMask OcclusionLayer;
	/// <summary>
	/// Only these layers count as floor when PlaceOnGround casts downward.
	/// </summary>
	public LayerMask PlaceOnGroundLayer;
	public GameObject MyArrow;
	public Texture2D MapPicture;
	public Texture Cursor;
	public int CursorWidth;
	public int CursorHeight;
	/// <summary>
	/// True while the mouse rests on an idle Picture; OnGUI then draws the Cursor texture in place
	/// of the hidden system cursor.
	/// </summary>
	private bool Rollover;
	public Texture2D FrontviewButton;
	public Texture2D MoreButton;
	public Texture2D MapButton;
	public Texture2D MapButtonCLOSE;
	public Texture2D MapButtonSOLO;
	/// <summary>
	/// True while the room map is open; LateUpdate ignores the mouse when it is over the map panel.
	/// </summary>
	private bool MapIsActive;
	/// <summary>
	/// While true, OnGUI draws the info bar instead of the cursor and map button, and clicks close
	/// the bar instead of starting a move.
	/// </summary>
	public bool BottomBarVisible;
	private bool MapButtonVisible;
	/// <summary>
	/// Collider of the last chosen door or object. EndLoadScene reads its name as the scene to
	/// load, and ShowBottomBar reads its mesh, texture and bounds.
	/// </summary>
	private Collider HitCollider;
	/// <summary>
	/// Thumbnail cut from the chosen object's texture. VignetteRatio is the object's world width
	/// over its height and is passed to DrawTexture as the aspect.
	/// </summary>
	private Texture2D vignette;
	private float VignetteRatio;
	public Camera StandardCamera;
	/// <summary>
	/// Direction of the mouse ray at the click. UpdateOnMoveTo reuses it every tween frame to probe
	/// ahead of the camera.
	/// </summary>
	private Vector3 RayDirection;
	private Rect BottomBarRect;
	/// <summary>
	/// Map panel rectangle. By default it is the side panel placed 274 px in from the right edge;
	/// xMin == 0 marks the expanded full-screen map.
	/// </summary>
	private Rect OverlayRECT;
	public GUISkin WindowAspect;
	private GUIStyle PANEL;
	private GUIStyle CloseBTN;
	/// <summary>
	/// Target rectangle of the closing slide run by CloseBottomBar.
	/// </summary>
	private Rect LastBottomBarRect;
	private Texture2D currentObj;
	private string currentObjId;
	private string currentObjTitle;
	private Vector3 ArrowPosition;
	private GameObject FadeInOutObj;
	public GameObject GUIDestinationDebuger;
	private Vector3 HitPoint;
	/// <summary>
	/// Time of the last left press made while the bar was hidden. A release within 0.3 s of it
	/// counts as a click, and a later release counts as a drag.
	/// </summary>
	private float LastClick;
	/// <summary>
	/// Name of the method iTween calls when the move completes. UpdateOnMoveTo compares it as well,
	/// so it can end a move early and still run the same follow-up.
	/// </summary>
	private string EndMoveCallBack;
	private string LevelToLoad;
	/// <summary>
	/// Set when a GUI button takes a click, so the next LateUpdate skips its raycast once and the
	/// same click does not also start a walk; LateUpdate clears it.
	/// </summary>
	private bool RaycastIsLocked;
	/// <summary>
	/// True while walking to a door or object. While it is set, hovering does not re-select, and
	/// LateUpdate keeps the arrow where it is.
	/// </summary>
	private bool running;
	/// <summary>
	/// MuseumController component fetched by name. Its SceneName, SceneLoading and other properties
	/// are read and written through the Boo runtime services.
	/// </summary>
	private object main_script;
	/// <summary>
	/// Viewing spot in front of a picture in the Seenby scenes. A non-zero value shows the
	/// front-view button, and Vector3.zero means there is none.
	/// </summary>
	private Vector3 CenteredPosition;
	private Vector3 baryCenter;
	public Texture2D RedLine;
	public Texture2D iconON;
	public Texture2D iconOFF;
	/// <summary>
	/// Icons for the map buttons. Each map frame resets them to iconOFF and then sets the current
	/// room's entries to iconON.
	/// </summary>
	public Texture2D[] icons;
	
	/// <summary>
	/// Screen size is read here at construction. UpdateScreenSizeResolution rebuilds the bar
	/// rectangle after a resolution change.
	/// </summary>
	public OneClickAndGo() : base()
	{
		this.xml_datas = new XmlDocument();
		// With a null resolver, external DTDs and entities referenced by the loaded XML are not
		// fetched.
		this.xml_datas.XmlResolver = null;
		this.MetersBySeconds = 0.5f;
		this.CursorWidth = 16;
		this.CursorHeight = 16;
		this.BottomBarRect = new Rect(((float) 0), ((float) (Screen.height - 64)), ((float) Screen.width), ((float) 64));
		this.OverlayRECT = new Rect(((float) (Screen.width - 274)), ((float) -32), ((float) 265), ((float) 436));
		this.ArrowPosition = Vector3.zero;
		this.HitPoint = Vector3.zero;
		this.EndMoveCallBack = string.Empty;
		this.LevelToLoad = string.Empty;
		this.CenteredPosition = Vector3.zero;
	}
	
	/// <summary>
	/// Resets the GUI after a resolution change: the map collapses and closes, the map button
	/// shows, the bar slides out and is rebuilt from the new Screen size. RefreshToNewResolution
	/// delivers this half a second after SetResolution.
	/// </summary>
	public virtual void UpdateScreenSizeResolution()
	{
		this.RestoreOverlayRECT();
		this.MapIsActive = false;
		this.MapButtonVisible = true;
		this.CloseBottomBar();
		this.BottomBarRect = new Rect(((float) 0), ((float) (Screen.height - 64)), ((float) Screen.width), ((float) 64));
	}
	
	public virtual void Start()
	{
		// Custom style 0 is the panel background and style 1 the map close button, so the skin
		// needs at least two custom styles.
		this.PANEL = this.WindowAspect.customStyles[0];
		this.CloseBTN = this.WindowAspect.customStyles[1];
		this.main_script = this.gameObject.GetComponent("MuseumController");
		this.WindowAspect.GetStyle("Box").fixedHeight = ((float) 24);
		// The catalogue loads as a coroutine, so titles and media cards stay unavailable until the
		// download finishes.
		this.StartCoroutine_Auto(this.GetXMLdatas());
		this.FadeInOutObj = GameObject.Find("ToKeep/FadeInOut");
	}
	
	/// <summary>
	/// Creates or overwrites a file under Application.dataPath. fileName may carry a subfolder, as
	/// in XML/4unity.xml, and that folder must already exist for File.CreateText to succeed.
	/// </summary>
	public virtual void WriteFile(string fileName, string TheDatasContent)
	{
		StreamWriter theFile_stream = File.CreateText(Application.dataPath + Path.DirectorySeparatorChar + fileName);
		theFile_stream.WriteLine(TheDatasContent);
		theFile_stream.Close();
	}
	
	/// <summary>
	/// Decides whether the mouse is over a clickable part of an object. It finds the nearest
	/// occluder, casts up to just past it on ZoomableLayer, insertion-sorts those hits by distance
	/// and walks them nearest first. A Picture decides at once. For other objects the texture alpha
	/// at the hit UV is sampled, and the first opaque texel wins, so transparent areas let the ray
	/// reach the object behind.
	/// </summary>
	public virtual bool CheckIfPointsIsAlpha()
	{
		RaycastHit[] theWallHits = null;
		Ray ray = this.StandardCamera.ScreenPointToRay(Input.mousePosition);
		theWallHits = Physics.RaycastAll(ray, ((float) 50), ((int) this.OcclusionLayer));
		int max = 100;
		{
			for (int i = 0; i < theWallHits.Length; i++)
			{
				RaycastHit theHits = theWallHits[i];
				max = ((int) Mathf.Min(theHits.distance, ((float) max)));
			}
		}
		theWallHits = Physics.RaycastAll(ray, ((float) (max + 1)), ((int) this.ZoomableLayer));
		ArrayList hits_list_sorted = new ArrayList();
		if (theWallHits.Length != 0)
		{
			// Insertion sort: each later hit goes just after the last listed hit that is closer.
			// Distances 5, 2, 8 give [5], then 2 is not greater than 5 and goes to index 0 for [2,
			// 5], then 8 is greater than both, so insert_place equals Count and it is appended for
			// [2, 5, 8].
			hits_list_sorted.Insert(0, theWallHits[0]);
			{
				for (int i = 1; i < theWallHits.Length; i++)
				{
					int insert_place = 0;
					{
						for (int j = 0; j < hits_list_sorted.Count; j++)
						{
							// The list holds boxed RaycastHit values, so distance is read and
							// compared through the Boo runtime rather than typed field access.
							if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", theWallHits[i].distance, UnityRuntimeServices.GetProperty(hits_list_sorted[j], "distance"))))
							{
								insert_place = j + 1;
							}
						}
					}
					if (insert_place == hits_list_sorted.Count)
					{
						hits_list_sorted.Add(theWallHits[i]);
					}
					else
					{
						hits_list_sorted.Insert(insert_place, theWallHits[i]);
					}
				}
			}
		}
		{
			for (int i = 0; i < hits_list_sorted.Count; i++)
			{
				RaycastHit detected_hit = ((RaycastHit) hits_list_sorted[i]);
				// Each zoomable hit needs a renderer whose main texture is a Texture2D, because
				// the cast and the pixel reads below depend on it.
				this.currentObj = ((Texture2D) detected_hit.collider.renderer.material.mainTexture);
				if (detected_hit.collider.tag == "Picture")
				{
					if (!this.running && !this.BottomBarVisible)
					{
						this.currentObjId = detected_hit.transform.name;
						this.Rollover = true;
						Screen.showCursor = false;
						this.HitCollider = detected_hit.collider;
						return true;
					}
					// A Picture met while moving or with the bar open ends the search with false,
					// without trying the hits behind it.
					return false;
				}
				Vector2 pixelUV = detected_hit.textureCoord;
				// UV to pixel, for example uv (0.25, 0.5) on a 512x256 texture gives pixel (128,
				// 128). GetPixel needs the texture to be readable.
				int X = ((int) (pixelUV.x * this.currentObj.width));
				int Y = ((int) (pixelUV.y * this.currentObj.height));
				if (this.currentObj.GetPixel(X, Y).a > 0 && !this.running && !this.BottomBarVisible)
				{
					this.currentObjId = detected_hit.transform.name;
					// The arrow marker hovers 2.1 units above the object's pivot.
					this.ArrowPosition = detected_hit.transform.position + new Vector3(((float) 0), 2.1f, ((float) 0));
					this.HitCollider = detected_hit.collider;
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Runs after the frame's updates. It classifies what is under the mouse, places the arrow, and
	/// turns a quick left click into a LookTo and MoveTo toward the hit point.
	/// </summary>
	public virtual void LateUpdate()
	{
		if (MuseumController.SceneLoading || MuseumController.MediathequeActive)
		{
			return;
		}
		// GUI coordinates grow downward while Input.mousePosition grows upward, so y is flipped
		// with Screen.height before testing the map panel. A locked raycast is consumed here and
		// lasts one frame.
		if (this.RaycastIsLocked || this.MapIsActive && this.OverlayRECT.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
		{
			this.Rollover = false;
			Screen.showCursor = true;
			this.RaycastIsLocked = false;
			return;
		}
		Ray ray = this.StandardCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit = new RaycastHit();
		// An unmasked 100-unit ray. Its collider tag chooses ObjClick, and any tag not listed
		// below leaves ObjClick empty.
		if (Physics.Raycast(ray, out hit, 100f))
		{
			string ObjClick = string.Empty;
			Vector3 orientation_to_look = hit.point;
			if (!this.running)
			{
				// When idle the arrow is parked far out of view. It shows again only if
				// CheckIfPointsIsAlpha sets ArrowPosition this frame.
				this.ArrowPosition = new Vector3(((float) 0), ((float) -100), ((float) 1000));
			}
			this.Rollover = false;
			Screen.showCursor = true;
			if (hit.collider.tag == "Door")
			{
				ObjClick = "ACTIVE DOOR";
			}
			else if (hit.collider.tag == "Untagged")
			{
				ObjClick = "SONAR";
				orientation_to_look = hit.point;
			}
			else
			{
				// Model and Picture count as active only over an opaque texel or on an idle
				// picture. Closed objects get the same test, but fall back to DEAD END.
				if ((hit.collider.tag == "Model" || hit.collider.tag == "Picture") && this.CheckIfPointsIsAlpha())
				{
					ObjClick = "ACTIVE OBJECT";
				}
				else
				{
					if (hit.collider.tag == "Closed")
					{
						if (this.CheckIfPointsIsAlpha())
						{
							ObjClick = "CLOSED_ACTIVE OBJECT";
						}
						else
						{
							ObjClick = "DEAD END";
						}
					}
					else if (hit.collider.tag == "Button")
					{
						ObjClick = "BUTTON OBJECT";
					}
				}
			}
			this.MyArrow.transform.position = this.ArrowPosition;
			// A left press cancels the current turn and, while the bar is hidden, starts click
			// timing. A right press or any key halts the walk in place.
			if (Input.GetMouseButtonDown(0))
			{
				this.running = false;
				iTween.Stop("LookTo");
				if (!this.BottomBarVisible)
				{
					this.LastClick = Time.time;
				}
			}
			else
			{
				if (Input.GetMouseButtonDown(1) || Input.anyKeyDown)
				{
					iTween.Stop("MoveTo");
					this.running = false;
					this.MapButtonVisible = true;
				}
			}
			if (Input.GetMouseButtonUp(0))
			{
				if (this.BottomBarVisible)
				{
					this.CloseBottomBar();
				}
				// A release within 0.3 s is a click. Because LastClick updates only while the bar
				// is hidden, the interval is measured from the last press made with the bar
				// hidden.
				if (!(Time.time - this.LastClick >= 0.3f))
				{
					this.RayDirection = ray.direction;
					float Meters_by_seconds = this.MetersBySeconds;
					if (ObjClick == "BUTTON OBJECT")
					{
						hit.collider.SendMessage("DoButton");
					}
					else
					{
						if (ObjClick == "ACTIVE DOOR")
						{
							this.HitCollider = hit.collider;
							// Doors and objects are reached at four times the base speed. DEAD END
							// and an empty ObjClick fall through to the plain EndMove walk to the
							// hit point.
							Meters_by_seconds = this.MetersBySeconds * 4;
							this.EndMoveCallBack = "EndLoadScene";
							this.running = true;
						}
						else
						{
							if (ObjClick == "ACTIVE OBJECT" || ObjClick == "CLOSED_ACTIVE OBJECT")
							{
								Meters_by_seconds = this.MetersBySeconds * 4;
								this.EndMoveCallBack = "EndMoveAndShowGUI";
								this.running = true;
							}
							else
							{
								this.EndMoveCallBack = "EndMove";
							}
						}
						// In the Seenby scenes a viewing spot is stored: bounds centre plus three
						// times the surface normal. For example centre (10, 2, 5) with normal (0,
						// 0, -1) gives (10, 2, 2); the front-view button later travels there.
						if (hit.collider.tag == "Picture" || ObjClick == "ACTIVE OBJECT")
						{
							object currentSceneName = UnityRuntimeServices.GetProperty(this.main_script, "SceneName");
							if (RuntimeServices.EqualityOperator(currentSceneName, "Seenby") || RuntimeServices.EqualityOperator(currentSceneName, "Seenby_2") || RuntimeServices.EqualityOperator(currentSceneName, "Seenby_3") || RuntimeServices.EqualityOperator(currentSceneName, "Seenby_4") || RuntimeServices.EqualityOperator(currentSceneName, "Seenby_5") || RuntimeServices.EqualityOperator(currentSceneName, "Seenby_6"))
							{
								Vector3 NormalPositionProjection = hit.normal * 3f;
								this.baryCenter = hit.collider.renderer.bounds.center;
								this.CenteredPosition = this.baryCenter + NormalPositionProjection;
							}
						}
						// FPC turns about y toward the hit over 3 s, while this object moves in x
						// and z only. Its height comes from PlaceOnGround, which UpdateOnMoveTo
						// calls every frame.
						iTween.LookTo(this.FPC, new Boo.Lang.Hash { { "looktarget", orientation_to_look }, { "axis", "y" }, { "time", 3f } });
						this.MapButtonVisible = false;
						iTween.MoveTo(this.gameObject, new Boo.Lang.Hash { { "x", orientation_to_look.x }, { "z", orientation_to_look.z }, { "easetype", "easeOutSine" }, { "time", hit.distance / Meters_by_seconds }, { "oncomplete", this.EndMoveCallBack }, { "oncompletetarget", this.gameObject }, { "onupdate", "UpdateOnMoveTo" }, { "onupdatetarget", this.gameObject } });
					}
				}
				else
				{
					// A long press is a drag, which stops any motion unless the bar is open.
					if (!this.BottomBarVisible)
					{
						this.StopTweens();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Casts straight down from this object's position, up to 100 units, on PlaceOnGroundLayer, and
	/// puts y at the hit plus a fixed offset. With no floor hit the position is left unchanged.
	/// </summary>
	public virtual void PlaceOnGround()
	{
		RaycastHit theHit = new RaycastHit();
		Ray challengeRay = new Ray(this.gameObject.transform.position, -Vector3.up);
		if (Physics.Raycast(challengeRay, out theHit, 100f, ((int) this.PlaceOnGroundLayer)))
		{
			float orig = theHit.point.y + 3.064758f;
			Vector3 groundPosition = this.gameObject.transform.position;
			groundPosition.y = orig;
			this.gameObject.transform.position = groundPosition;
		}
	}
	
	/// <summary>
	/// Stops iTween animations by type name, which also cancels a bar slide started by
	/// CloseBottomBar, then clears running and shows the map button.
	/// </summary>
	public virtual void StopTweens()
	{
		this.running = false;
		iTween.Stop("LookTo");
		iTween.Stop("MoveTo");
		iTween.Stop("ValueTo");
		this.MapButtonVisible = true;
	}
	
	/// <summary>
	/// The door collider's name is the scene to load. "Mediatheque" takes the library route, and
	/// any other name goes to StartDownload with a null arrival position.
	/// </summary>
	public virtual void EndLoadScene()
	{
		this.PlaceOnGround();
		this.LevelToLoad = this.HitCollider.name;
		if (this.LevelToLoad == "Mediatheque")
		{
			this.LoadMediatheque();
		}
		else
		{
			this.gameObject.SendMessage("StartDownload", new string[]{this.LevelToLoad, null});
		}
	}
	
	public virtual void EndMove()
	{
		this.running = false;
		this.PlaceOnGround();
		this.MapButtonVisible = true;
	}
	
	public virtual void EndMoveAndShowGUI()
	{
		this.PlaceOnGround();
		// When the catalogue has an entry for the id with ".unity3d" appended, the id takes that
		// suffix so ViewMediaCard and the bar find the same entry.
		if (this.xml_datas.GetElementsByTagName("ref_" + this.currentObjId + ".unity3d").Item(0) != null)
		{
			this.currentObjId = this.currentObjId + ".unity3d";
		}
		// A static flag chooses between opening the media card at once and showing the info bar
		// first.
		if (MuseumController.DirectAccesstoDataCard)
		{
			this.ViewMediaCard();
		}
		else
		{
			this.ShowBottomBar();
		}
	}
	
	/// <summary>
	/// Same early-stop test as UpdateOnMoveTo, but it compares squared distance to 2.5² = 6.25,
	/// starts from the origin when nothing is hit, and leaves running set on a plain move.
	/// </summary>
	public virtual void OldUpdateOnMoveTo()
	{
		RaycastHit theHit = new RaycastHit();
		Ray challengeRay = new Ray(this.StandardCamera.transform.position, this.RayDirection);
		Vector3 frontPoint = new Vector3();
		if (Physics.Raycast(challengeRay, out theHit, 100f))
		{
			frontPoint = theHit.point;
		}
		float collideDistance = 2.5f;
		float distance_between = (frontPoint - this.StandardCamera.transform.position).sqrMagnitude;
		if (!(distance_between >= collideDistance * collideDistance))
		{
			iTween.Stop("MoveTo");
			if (this.EndMoveCallBack == "EndLoadScene")
			{
				this.EndLoadScene();
			}
			else
			{
				if (this.EndMoveCallBack == "EndMoveAndShowGUI")
				{
					this.EndMoveAndShowGUI();
				}
				else
				{
					this.MapButtonVisible = true;
				}
			}
		}
		this.PlaceOnGround();
	}
	
	/// <summary>
	/// Runs on every frame of the walk. A ray from the camera along the click direction ends the
	/// walk early once an obstacle is closer than 2.5 units, and then runs the same follow-up the
	/// tween's oncomplete would have run.
	/// </summary>
	public virtual void UpdateOnMoveTo()
	{
		RaycastHit theHit = new RaycastHit();
		Ray challengeRay = new Ray(this.StandardCamera.transform.position, this.RayDirection);
		float distance_between = new float();
		if (Physics.Raycast(challengeRay, out theHit, 100f))
		{
			distance_between = theHit.distance;
		}
		float collideDistance = 2.5f;
		// When the ray hits nothing, distance_between stays 0, which is under 2.5, so the walk
		// ends on that frame.
		if (!(distance_between >= collideDistance))
		{
			iTween.Stop("MoveTo");
			if (this.EndMoveCallBack == "EndLoadScene")
			{
				this.EndLoadScene();
			}
			else
			{
				if (this.EndMoveCallBack == "EndMoveAndShowGUI")
				{
					this.EndMoveAndShowGUI();
				}
				else
				{
					this.running = false;
					this.MapButtonVisible = true;
				}
			}
		}
		this.PlaceOnGround();
	}
	
	/// <summary>
	/// Teleports to the marker named "visitor_positions/PositionFrom_" plus the given value. It
	/// zeroes FPC, camera and mouse-look pitch so the view faces the marker's direction, then
	/// settles onto the floor.
	/// </summary>
	public virtual void NewPositionInSameRoom(object NewPosition)
	{
		Transform theVisitorNewPosition = GameObject.Find("visitor_positions/PositionFrom_" + NewPosition).transform;
		this.transform.position = theVisitorNewPosition.position;
		this.transform.rotation = theVisitorNewPosition.rotation;
		this.FPC.transform.localRotation = Quaternion.identity;
		this.StandardCamera.transform.localRotation = Quaternion.identity;
		RuntimeServices.SetProperty(this.StandardCamera.GetComponent("JS_MouseLook_WhenMouseDown"), "rotationY", ((float) 0));
		this.PlaceOnGround();
	}
	
	/// <summary>
	/// Same-scene destinations teleport to the arrival marker, and others go to StartDownload with
	/// room and marker. The marker is named after the room left, so the map's "White" button passes
	/// "Pastel" and lands at PositionFrom_Pastel.
	/// </summary>
	public virtual void CheckIfNeedsToLoad(object DestinationRoom, object NewPosition)
	{
		// Clears any viewing spot and leaves the library first, so no state from the previous room
		// carries over.
		this.CenteredPosition = Vector3.zero;
		if (MuseumController.MediathequeActive)
		{
			this.UnLoadMediatheque();
		}
		this.StopTweens();
		if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(this.main_script, "SceneName"), DestinationRoom))
		{
			Transform theVisitorNewPosition = GameObject.Find("visitor_positions/PositionFrom_" + NewPosition).transform;
			this.transform.position = theVisitorNewPosition.position;
			this.transform.rotation = theVisitorNewPosition.rotation;
			this.FPC.transform.localRotation = Quaternion.identity;
			this.StandardCamera.transform.localRotation = Quaternion.identity;
			RuntimeServices.SetProperty(this.StandardCamera.GetComponent("JS_MouseLook_WhenMouseDown"), "rotationY", ((float) 0));
			this.PlaceOnGround();
		}
		else
		{
			this.gameObject.SendMessage("StartDownload", new object[]{DestinationRoom, NewPosition});
		}
	}
	
	/// <summary>
	/// Ignored while the library is already open. It hides the arrow, closes the bar and starts the
	/// fade to black, and the level change itself is done by GoMediatheque.
	/// </summary>
	public virtual void LoadMediatheque()
	{
		if (MuseumController.MediathequeActive)
		{
			return;
		}
		this.MyArrow.transform.position = new Vector3(((float) 0), ((float) -100), ((float) 1000));
		this.CloseBottomBar();
		this.gameObject.SendMessage("FadeScreenToBlack");
	}
	
	/// <summary>
	/// Ignored while a scene is loading. It marks the library active in SceneName and in the static
	/// flag, turns off mouse look, arrow, FPC and the standard camera, and loads the "mediatheque"
	/// level between the quit notice and the fade back in.
	/// </summary>
	public virtual void GoMediatheque()
	{
		if (MuseumController.SceneLoading)
		{
			return;
		}
		this.gameObject.SendMessage("MediathequeAudioFadeOUT");
		this.StopTweens();
		this.MapIsActive = false;
		this.MapButtonVisible = true;
		RuntimeServices.SetProperty(this.main_script, "SceneName", "Mediatheque");
		MuseumController.MediathequeActive = true;
		RuntimeServices.SetProperty(this.StandardCamera.GetComponent("JS_MouseLook_WhenMouseDown"), "enabled", false);
		this.MyArrow.active = false;
		this.FPC.active = false;
		this.gameObject.SendMessage("SendQuitToScene");
		Application.LoadLevel("mediatheque");
		this.StandardCamera.enabled = false;
		this.gameObject.SendMessage("FadeScreenToTransparent");
		this.Rollover = false;
		Screen.showCursor = true;
	}
	
	/// <summary>
	/// Reverses GoMediatheque. It turns off the library's search field and both cameras, drops the
	/// animation bundle, and re-enables FPC and the standard camera with a 1-unit far plane and
	/// solid clear. The GameObjects "visitor" and its Interface Text Camera must exist.
	/// </summary>
	public virtual void UnLoadMediatheque()
	{
		this.FadeInOutObj.active = true;
		this.StopTweens();
		GameObject oldFPS = GameObject.Find("User Interface");
		if (oldFPS)
		{
			RuntimeServices.SetProperty(oldFPS.GetComponent("SearchField"), "enabled", false);
		}
		Camera.main.enabled = false;
		GameObject WallCamera = GameObject.Find("visitor/Wall Camera/Interface Text Camera");
		((Camera) WallCamera.GetComponent(typeof(Camera))).enabled = false;
		GameObject.Find("visitor").SendMessage("DestroyAnimationBundle");
		this.FPC.active = true;
		this.StandardCamera.farClipPlane = ((float) 1);
		this.StandardCamera.clearFlags = CameraClearFlags.SolidColor;
		this.StandardCamera.enabled = true;
		RuntimeServices.SetProperty(this.StandardCamera.GetComponent("JS_MouseLook_WhenMouseDown"), "enabled", true);
		MuseumController.MediathequeActive = false;
		// Recording Mediatheque as the last scene affects which relatedkey ViewMediaCard chooses
		// next.
		RuntimeServices.SetProperty(this.gameObject.GetComponent("MuseumController"), "LastSceneName", "Mediatheque");
		this.MyArrow.active = true;
	}
	
	/// <summary>
	/// Goes through SendMessage, so every component on this object with UpdateScreenSizeResolution
	/// runs it, this one included.
	/// </summary>
	public virtual void RefreshToNewResolution()
	{
		this.gameObject.SendMessage("UpdateScreenSizeResolution");
	}
	
	/// <summary>
	/// Shrinks the map back to the side panel with 24 px entries (the expanded list uses 20). It
	/// also locks the next raycast so the GUI click does not start a walk. The map stays open.
	/// </summary>
	public virtual void RestoreOverlayRECT()
	{
		this.WindowAspect.GetStyle("Box").fixedHeight = ((float) 24);
		this.RaycastIsLocked = true;
		this.StopTweens();
		this.OverlayRECT = new Rect(((float) (Screen.width - 274)), ((float) -32), ((float) 265), ((float) 436));
	}
	
	/// <summary>
	/// Draws nothing while SceneLoading is set, which OpenFloatingPanel also sets. The map has two
	/// layouts chosen by OverlayRECT.xMin, and after it either the info bar or the cursor and map
	/// button are drawn.
	/// </summary>
	public virtual void OnGUI()
	{
		if (MuseumController.SceneLoading)
		{
			return;
		}
		if (this.MapIsActive)
		{
			GUI.skin = this.WindowAspect;
			GUILayout.BeginArea(this.OverlayRECT, this.PANEL);
			if (this.OverlayRECT.xMin == 0)
			{
				int[] ScreenData = new int[]{Screen.width, Screen.height};
				// Map picture of 470x523 placed from the screen centre; at 1024x768 it lands at x
				// 238, y 124.
				GUI.DrawTexture(new Rect(((float) (ScreenData[0] / 2 - 274)), ((float) (ScreenData[1] / 2 - 260)), ((float) 470), ((float) 523)), this.MapPicture, ScaleMode.StretchToFill, true);
				// Nested layout areas are positioned relative to the enclosing one, whose top sits
				// at -32, so this column covers the right 274 px over the full height plus 32.
				GUILayout.BeginArea(new Rect(((float) (Screen.width - 274)), ((float) 0), ((float) 274), ((float) (ScreenData[1] + 32))));
				GUI.DrawTexture(new Rect(((float) 78), ((float) 0), ((float) 1), ((float) (ScreenData[1] + 32))), this.RedLine, ScaleMode.StretchToFill, false);
				GUILayout.BeginVertical(new GUILayoutOption[0]);
				GUILayout.Space(((float) 54));
				if (GUILayout.Button("_close_", this.CloseBTN, new GUILayoutOption[0]))
				{
					this.RestoreOverlayRECT();
				}
				{
					// The loop writes 20 entries, so icons must hold at least 20; the expanded
					// list reads indices 0 to 17.
					for (int i = 0; i < 20; i++)
					{
						this.icons[i] = this.iconOFF;
					}
				}
				object currentScene = UnityRuntimeServices.GetProperty(this.main_script, "SceneName");
				string LastRoom = string.Empty;
				// Lights the current room. LastRoom names the marker used by the entrance button:
				// CheckIfNeedsToLoad("Hall", LastRoom) lands at PositionFrom_<LastRoom>. Several
				// rooms share a value, for example the themed rooms use "Pastel" and Events uses
				// "Very".
				if (RuntimeServices.EqualityOperator(currentScene, "Hall"))
				{
					this.icons[0] = this.iconON;
					LastRoom = "Hall";
				}
				else
				{
					if (RuntimeServices.EqualityOperator(currentScene, "Pastel"))
					{
						this.icons[1] = this.iconON;
						LastRoom = "Pastel";
					}
					else
					{
						if (RuntimeServices.EqualityOperator(currentScene, "White"))
						{
							this.icons[2] = this.iconON;
							LastRoom = "Pastel";
						}
						else
						{
							if (RuntimeServices.EqualityOperator(currentScene, "Black_White"))
							{
								this.icons[3] = this.iconON;
								LastRoom = "Pastel";
							}
							else
							{
								if (RuntimeServices.EqualityOperator(currentScene, "Black"))
								{
									this.icons[4] = this.iconON;
									LastRoom = "Pastel";
								}
								else
								{
									if (RuntimeServices.EqualityOperator(currentScene, "Animal"))
									{
										this.icons[5] = this.iconON;
										LastRoom = "Pastel";
									}
									else
									{
										if (RuntimeServices.EqualityOperator(currentScene, "Embroidery"))
										{
											this.icons[6] = this.iconON;
											LastRoom = "Pastel";
										}
										else
										{
											if (RuntimeServices.EqualityOperator(currentScene, "Red"))
											{
												this.icons[7] = this.iconON;
												LastRoom = "Pastel";
											}
											else
											{
												if (RuntimeServices.EqualityOperator(currentScene, "Very"))
												{
													this.icons[8] = this.iconON;
													LastRoom = "Very";
												}
												else
												{
													if (RuntimeServices.EqualityOperator(currentScene, "VG_GG"))
													{
														// Both entries 10 and 11 lead to VG_GG, so both
														// light up.
														this.icons[9] = this.iconON;
														this.icons[10] = this.iconON;
														LastRoom = "VG_GG";
													}
													else
													{
														if (RuntimeServices.EqualityOperator(currentScene, "Seenby"))
														{
															this.icons[11] = this.iconON;
															LastRoom = "Seenby";
														}
														else
														{
															if (RuntimeServices.EqualityOperator(currentScene, "Seenby_2"))
															{
																this.icons[12] = this.iconON;
																LastRoom = "Seenby";
															}
															else
															{
																if (RuntimeServices.EqualityOperator(currentScene, "Seenby_3") || RuntimeServices.EqualityOperator(currentScene, "Seenby_4") || RuntimeServices.EqualityOperator(currentScene, "Seenby_5") || RuntimeServices.EqualityOperator(currentScene, "Seenby_6"))
																{
																	this.icons[13] = this.iconON;
																	LastRoom = "Seenby";
																}
																else
																{
																	if (RuntimeServices.EqualityOperator(currentScene, "Mediatheque"))
																	{
																		this.icons[14] = this.iconON;
																		LastRoom = "Mediatheque";
																	}
																	else
																	{
																		if (RuntimeServices.EqualityOperator(currentScene, "Friends"))
																		{
																			this.icons[15] = this.iconON;
																			LastRoom = "Friends";
																		}
																		else
																		{
																			if (RuntimeServices.EqualityOperator(currentScene, "Events"))
																			{
																				this.icons[16] = this.iconON;
																				LastRoom = "Very";
																			}
																			else
																			{
																				if (RuntimeServices.EqualityOperator(currentScene, "Company"))
																				{
																					this.icons[17] = this.iconON;
																					LastRoom = "Company";
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
				// Each room button collapses the map, then passes its destination and the arrival
				// marker to CheckIfNeedsToLoad.
				if (GUILayout.Button(new GUIContent("     1     MUSEUM ENTRANCE", this.icons[0]), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					this.RestoreOverlayRECT();
					this.CheckIfNeedsToLoad("Hall", LastRoom);
				}
				GUILayout.Space(((float) 4));
				// Section headers are clickable too and use the same destination as their first
				// room.
				if (GUILayout.Button(new GUIContent("           THEMES & VARIATIONS", this.iconOFF), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					this.RestoreOverlayRECT();
					this.CheckIfNeedsToLoad("Pastel", "Hall");
				}
				if (GUILayout.Button(new GUIContent("     2     Prints & pastels", this.icons[1]), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					this.RestoreOverlayRECT();
					this.CheckIfNeedsToLoad("Pastel", "Hall");
				}
				if (GUILayout.Button(new GUIContent("     3     White", this.icons[2]), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					this.RestoreOverlayRECT();
					this.CheckIfNeedsToLoad("White", "Pastel");
				}
				if (GUILayout.Button(new GUIContent("     4     Black & white", this.icons[3]), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					this.RestoreOverlayRECT();
					this.CheckIfNeedsToLoad("Black_White", "White");
				}
				if (GUILayout.Button(new GUIContent("     5     Black", this.icons[4]), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					this.RestoreOverlayRECT();
					this.CheckIfNeedsToLoad("Black", "Black_White");
				}
				if (GUILayout.Button(new GUIContent("     6     Animal  prints", this.icons[5]), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					this.RestoreOverlayRECT();
					this.CheckIfNeedsToLoad("Animal", "Black");
				}
				if (GUILayout.Button(new GUIContent("     7     Embroidery", this.icons[6]), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					this.RestoreOverlayRECT();
					this.CheckIfNeedsToLoad("Embroidery", "Animal");
				}
				if (GUILayout.Button(new GUIContent("     8     Red", this.icons[7]), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					this.RestoreOverlayRECT();
					this.CheckIfNeedsToLoad("Red", "Embroidery");
				}
				GUILayout.Space(((float) 4));
				if (GUILayout.Button(new GUIContent("     9     VERY MELDEVEX\n              From the 60's to the 00's", this.icons[8]), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					this.RestoreOverlayRECT();
					this.CheckIfNeedsToLoad("Very", "Hall2");
				}
				GUILayout.Space(((float) 24));
				if (GUILayout.Button(new GUIContent("    10   CREATING COUTURE :\n              A Masterclass with Meldevex", this.icons[9]), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					this.RestoreOverlayRECT();
					this.CheckIfNeedsToLoad("VG_GG", "Hall3");
				}
				GUILayout.Space(((float) 24));
				if (GUILayout.Button(new GUIContent("    11   THE OTHER HALF :\n              An Interview with\n              Drametra Obrolor", this.icons[10]), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					this.RestoreOverlayRECT();
					this.CheckIfNeedsToLoad("VG_GG", "Hall2");
				}
				GUILayout.Space(((float) 36));
				if (GUILayout.Button(new GUIContent("        MELDEVEX SEEN BY...", this.iconOFF), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					this.RestoreOverlayRECT();
					this.CheckIfNeedsToLoad("Seenby", "Hall");
				}
				if (GUILayout.Button(new GUIContent("    12   Portraits", this.icons[11]), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					this.RestoreOverlayRECT();
					this.CheckIfNeedsToLoad("Seenby", "Hall");
				}
				if (GUILayout.Button(new GUIContent("    13   Illustrators", this.icons[12]), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					this.RestoreOverlayRECT();
					this.CheckIfNeedsToLoad("Seenby_2", "Seenby");
				}
				if (GUILayout.Button(new GUIContent("    14   Photographers", this.icons[13]), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					this.RestoreOverlayRECT();
					this.CheckIfNeedsToLoad("Seenby_3", "Seenby_2");
				}
				GUILayout.Space(((float) 12));
				if (GUILayout.Button(new GUIContent("    15   LIBRARY", this.icons[14]), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					this.RestoreOverlayRECT();
					this.LoadMediatheque();
				}
				if (GUILayout.Button(new GUIContent("    16   MUSES & FRIENDS", this.icons[15]), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					this.RestoreOverlayRECT();
					this.CheckIfNeedsToLoad("Friends", "Hall");
				}
				if (GUILayout.Button(new GUIContent("    17   EXHIBITIONS & EVENTS", this.icons[16]), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					this.RestoreOverlayRECT();
					this.CheckIfNeedsToLoad("Events", "Very");
				}
				if (GUILayout.Button(new GUIContent("    18   MAISON MELDEVEX", this.icons[17]), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					this.RestoreOverlayRECT();
					this.CheckIfNeedsToLoad("Company", "Hall");
				}
				GUILayout.Space(((float) 20));
				// Leaving full screen switches to a 1024x768 window. Entering uses the saved
				// PlayerPrefs size, or else the last entry of Screen.resolutions. The refresh is
				// delayed 0.5 s through Invoke so it reads the new Screen size.
				if (GUILayout.Button(new GUIContent("              FULL SCREEN", this.iconOFF), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					if (Screen.fullScreen)
					{
						Screen.SetResolution(1024, 768, false);
						this.Invoke("RefreshToNewResolution", 0.5f);
					}
					else
					{
						Resolution[] avaible_resolutions = Screen.resolutions;
						int last_resolution = avaible_resolutions.Length - 1;
						Screen.SetResolution(PlayerPrefs.GetInt("ScreenWidth", avaible_resolutions[last_resolution].width), PlayerPrefs.GetInt("ScreenHeight", avaible_resolutions[last_resolution].height), true);
						this.Invoke("RefreshToNewResolution", 0.5f);
					}
				}
				// In the library a 20 px spacer takes the place of Settings to keep the list
				// height.
				if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(this.main_script, "SceneName"), "Mediatheque"))
				{
					GUILayout.Space(((float) 20));
				}
				else
				{
					// The button is drawn first and SceneLoading is checked after, so it always
					// shows but does nothing during loading. It opens the settings panel without
					// muting audio.
					if (GUILayout.Button(new GUIContent("              SETTINGS", this.iconOFF), new GUIStyle("Box"), new GUILayoutOption[0]) && !RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(this.main_script, "SceneLoading")))
					{
						this.StopTweens();
						RuntimeServices.SetProperty(this.main_script, "ViewSettings", true);
						this.OpenFloatingPanel(false);
					}
				}
				// Quit is offered only outside the web player.
				if (!Application.isWebPlayer)
				{
					if (GUILayout.Button(new GUIContent("              EXIT MUSEUM / QUIT", this.iconOFF), new GUIStyle("Box"), new GUILayoutOption[0]))
					{
						Application.Quit();
					}
				}
				// Closes the vertical group and both the inner column and outer map areas.
				GUILayout.EndVertical();
				GUILayout.EndArea();
				GUILayout.EndArea();
			}
			else
			{
				// Side panel: the red line spans the panel's 436 px height at x 78.
				GUI.DrawTexture(new Rect(((float) 78), ((float) 0), ((float) 1), ((float) 436)), this.RedLine, ScaleMode.StretchToFill, false);
				GUILayout.BeginVertical(new GUILayoutOption[0]);
				GUILayout.Space(((float) 54));
				{
					// This layout reads indices 0 to 9, so resetting 0 to 10 is enough.
					for (int i = 0; i < 11; i++)
					{
						this.icons[i] = this.iconOFF;
					}
				}
				object currentScene = UnityRuntimeServices.GetProperty(this.main_script, "SceneName");
				string LastRoom = string.Empty;
				if (RuntimeServices.EqualityOperator(currentScene, "Hall"))
				{
					this.icons[0] = this.iconON;
					LastRoom = "Hall";
				}
				else
				{
					// All seven themed rooms light the single "Themes & Variations" entry here.
					if (RuntimeServices.EqualityOperator(currentScene, "Pastel") || RuntimeServices.EqualityOperator(currentScene, "White") || RuntimeServices.EqualityOperator(currentScene, "Black_White") || RuntimeServices.EqualityOperator(currentScene, "Black") || RuntimeServices.EqualityOperator(currentScene, "Animal") || RuntimeServices.EqualityOperator(currentScene, "Embroidery") || RuntimeServices.EqualityOperator(currentScene, "Red"))
					{
						this.icons[1] = this.iconON;
						LastRoom = "Pastel";
					}
					else
					{
						if (RuntimeServices.EqualityOperator(currentScene, "Very"))
						{
							this.icons[2] = this.iconON;
							LastRoom = "Very";
						}
						else
						{
							if (RuntimeServices.EqualityOperator(currentScene, "Events"))
							{
								this.icons[8] = this.iconON;
								LastRoom = "Very";
							}
							else
							{
								if (RuntimeServices.EqualityOperator(currentScene, "Friends"))
								{
									this.icons[7] = this.iconON;
									LastRoom = "Friends";
								}
								else
								{
									if (RuntimeServices.EqualityOperator(currentScene, "VG_GG"))
									{
										this.icons[3] = this.iconON;
										this.icons[4] = this.iconON;
										LastRoom = "VG_GG";
									}
									else
									{
										if (RuntimeServices.EqualityOperator(currentScene, "Seenby") || RuntimeServices.EqualityOperator(currentScene, "Seenby_2") || RuntimeServices.EqualityOperator(currentScene, "Seenby_3") || RuntimeServices.EqualityOperator(currentScene, "Seenby_4") || RuntimeServices.EqualityOperator(currentScene, "Seenby_5") || RuntimeServices.EqualityOperator(currentScene, "Seenby_6"))
										{
											this.icons[5] = this.iconON;
											LastRoom = "Seenby";
										}
										else
										{
											if (RuntimeServices.EqualityOperator(currentScene, "Company"))
											{
												this.icons[9] = this.iconON;
												LastRoom = "Company";
											}
											else
											{
												if (RuntimeServices.EqualityOperator(currentScene, "Mediatheque"))
												{
													this.icons[6] = this.iconON;
													LastRoom = "Mediatheque";
												}
											}
										}
									}
								}
							}
						}
					}
				}
				// Unlike the expanded list, these buttons do not collapse the map or lock the
				// raycast.
				if (GUILayout.Button(new GUIContent("     MUSEUM ENTRANCE", this.icons[0]), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					this.CheckIfNeedsToLoad("Hall", LastRoom);
				}
				if (GUILayout.Button(new GUIContent("     THEMES & VARIATIONS", this.icons[1]), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					this.CheckIfNeedsToLoad("Pastel", "Hall");
				}
				if (GUILayout.Button(new GUIContent("     VERY MELDEVEX", this.icons[2]), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					this.CheckIfNeedsToLoad("Very", "Hall2");
				}
				if (GUILayout.Button(new GUIContent("     CREATING COUTURE", this.icons[3]), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					this.CheckIfNeedsToLoad("VG_GG", "Hall3");
				}
				if (GUILayout.Button(new GUIContent("     THE OTHER HALF", this.icons[4]), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					this.CheckIfNeedsToLoad("VG_GG", "Hall2");
				}
				if (GUILayout.Button(new GUIContent("     MELDEVEX SEEN BY...", this.icons[5]), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					this.CheckIfNeedsToLoad("Seenby", "Hall");
				}
				if (GUILayout.Button(new GUIContent("     LIBRARY", this.icons[6]), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					this.LoadMediatheque();
				}
				if (GUILayout.Button(new GUIContent("     MUSES & FRIENDS", this.icons[7]), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					this.CheckIfNeedsToLoad("Friends", "Hall");
				}
				if (GUILayout.Button(new GUIContent("     EXHIBITIONS & EVENTS", this.icons[8]), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					this.CheckIfNeedsToLoad("Events", "Very");
				}
				if (GUILayout.Button(new GUIContent("     MAISON MELDEVEX", this.icons[9]), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					this.CheckIfNeedsToLoad("Company", "Hall");
				}
				GUILayout.Space(((float) 16));
				if (GUILayout.Button(new GUIContent("     FULL SCREEN", this.iconOFF), new GUIStyle("Box"), new GUILayoutOption[0]))
				{
					if (Screen.fullScreen)
					{
						Screen.SetResolution(1024, 768, false);
						this.Invoke("RefreshToNewResolution", 0.5f);
					}
					else
					{
						Resolution[] avaible_resolutions = Screen.resolutions;
						int last_resolution = avaible_resolutions.Length - 1;
						Screen.SetResolution(PlayerPrefs.GetInt("ScreenWidth", avaible_resolutions[last_resolution].width), PlayerPrefs.GetInt("ScreenHeight", avaible_resolutions[last_resolution].height), true);
						this.Invoke("RefreshToNewResolution", 0.5f);
					}
				}
				if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(this.main_script, "SceneName"), "Mediatheque"))
				{
					GUILayout.Space(((float) 20));
				}
				else
				{
					if (GUILayout.Button(new GUIContent("     SETTINGS", this.iconOFF), new GUIStyle("Box"), new GUILayoutOption[0]) && !RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(this.main_script, "SceneLoading")))
					{
						this.StopTweens();
						RuntimeServices.SetProperty(this.main_script, "ViewSettings", true);
						this.OpenFloatingPanel(false);
					}
				}
				if (!Application.isWebPlayer)
				{
					if (GUILayout.Button(new GUIContent("     EXIT MUSEUM / QUIT", this.iconOFF), new GUIStyle("Box"), new GUILayoutOption[0]))
					{
						Application.Quit();
					}
				}
				GUILayout.EndVertical();
				// The negative space pulls the More and Close row up 16 px into the panel.
				GUILayout.Space(((float) -16));
				GUILayout.BeginHorizontal(new GUILayoutOption[0]);
				// Expands the map: OverlayRECT becomes full screen with xMin 0, which the next
				// frame draws as the expanded layout; the Box height drops to 20 and the bar is
				// hidden.
				if (GUILayout.Button(this.MoreButton, new GUILayoutOption[0]))
				{
					this.StopTweens();
					this.WindowAspect.GetStyle("Box").fixedHeight = ((float) 20);
					this.OverlayRECT = new Rect(((float) 0), ((float) -32), ((float) Screen.width), ((float) (Screen.height + 32)));
					this.BottomBarVisible = false;
				}
				GUILayout.Space(((float) 120));
				// Closing locks the next raycast so the same click does not also walk.
				if (GUILayout.Button(this.MapButtonCLOSE, new GUILayoutOption[0]))
				{
					this.RaycastIsLocked = true;
					this.MapIsActive = false;
					this.MapButtonVisible = true;
				}
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
			}
		}
		if (this.BottomBarVisible)
		{
			// Without a catalogue entry for the object the whole bar is skipped this frame, and so
			// are the cursor and map button below.
			if (this.xml_datas.GetElementsByTagName("ref_" + this.currentObjId).Item(0) != null)
			{
				this.currentObjTitle = this.xml_datas.GetElementsByTagName("ref_" + this.currentObjId).Item(0).Attributes["l"].Value;
			}
			else
			{
				return;
			}
			GUI.skin = this.WindowAspect;
			GUILayout.BeginArea(this.BottomBarRect, this.PANEL);
			// 64x64 thumbnail at the left, scaled to fit with the object's aspect ratio.
			GUI.DrawTexture(new Rect(((float) 10), ((float) 0), ((float) 64), ((float) 64)), this.vignette, ScaleMode.ScaleToFit, true, this.VignetteRatio);
			GUILayout.BeginHorizontal(new GUILayoutOption[0]);
			GUILayout.Space(((float) 84));
			GUILayout.Label(this.currentObjTitle, new GUILayoutOption[0]);
			if (this.CenteredPosition != Vector3.zero)
			{
				// Shown only when a viewing spot was stored. The button or either arrow key
				// triggers it.
				if (GUILayout.Button(this.FrontviewButton, new GUILayoutOption[0]) || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.RightArrow))
				{
					if (!MuseumController.SceneLoading)
					{
						object currentSceneName = UnityRuntimeServices.GetProperty(this.main_script, "SceneName");
						if (RuntimeServices.EqualityOperator(currentSceneName, "Seenby") || RuntimeServices.EqualityOperator(currentSceneName, "Seenby_2") || RuntimeServices.EqualityOperator(currentSceneName, "Seenby_3") || RuntimeServices.EqualityOperator(currentSceneName, "Seenby_4") || RuntimeServices.EqualityOperator(currentSceneName, "Seenby_5") || RuntimeServices.EqualityOperator(currentSceneName, "Seenby_6"))
						{
							// SceneLoading locks input and hides the GUI for the 2 s of the moves:
							// this object moves to the spot's x and z, the camera levels, and FPC
							// drops to local (0, -1, 0) facing the object centre. FrontMoveDone
							// runs at the end. Outside Seenby the spot is cleared and the button
							// disappears.
							MuseumController.SceneLoading = true;
							RuntimeServices.SetProperty(this.FPC.GetComponent("JS_MouseLook_WhenMouseDown"), "enabled", false);
							RuntimeServices.SetProperty(this.StandardCamera.GetComponent("JS_MouseLook_WhenMouseDown"), "enabled", false);
							iTween.MoveTo(this.gameObject, new Boo.Lang.Hash { { "x", this.CenteredPosition.x }, { "z", this.CenteredPosition.z }, { "time", 2 }, { "oncomplete", "FrontMoveDone" }, { "oncompletetarget", this.gameObject } });
							iTween.RotateTo(this.StandardCamera.gameObject, new Boo.Lang.Hash { { "rotation", Vector3.zero }, { "islocal", true }, { "time", 2 } });
							iTween.MoveTo(this.FPC, new Boo.Lang.Hash { { "position", new Vector3(((float) 0), ((float) -1), ((float) 0)) }, { "islocal", true }, { "looktarget", this.baryCenter }, { "axis", "y" }, { "time", 2 } });
						}
						else
						{
							this.CenteredPosition = Vector3.zero;
						}
					}
				}
				GUILayout.Space(((float) 30));
			}
			if (GUILayout.Button(this.MoreButton, new GUILayoutOption[0]))
			{
				this.ViewMediaCard();
			}
			// The map button appears only while the map is closed.
			if (!this.MapIsActive && GUILayout.Button(this.MapButton, new GUILayoutOption[0]))
			{
				this.MapIsActive = true;
			}
			GUILayout.EndHorizontal();
			GUILayout.EndArea();
		}
		else
		{
			if (this.Rollover)
			{
				Vector3 mousePos = Input.mousePosition;
				// The cursor's top-left corner sits 16 px left of and above the mouse. With the
				// mouse at (100, 700) on a 768-high screen the rect is (84, 52, 16, 16), so with
				// the default size the pointer is the cursor's bottom-right corner.
				Rect coordinate_cursor = new Rect(mousePos[0] - 16, Screen.height - mousePos[1] - 16, ((float) this.CursorWidth), ((float) this.CursorHeight));
				GUI.DrawTexture(coordinate_cursor, this.Cursor);
			}
			if (this.MapButtonVisible && !this.MapIsActive)
			{
				GUI.skin = this.WindowAspect;
				// Standalone map button in the bottom-right 74x32 corner. It locks the raycast so
				// the click does not walk.
				if (GUI.Button(new Rect(((float) (Screen.width - 74)), ((float) (Screen.height - 32)), ((float) 74), ((float) 32)), this.MapButtonSOLO))
				{
					this.RaycastIsLocked = true;
					this.MapIsActive = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Restores mouse look with zeroed angles, clears the input lock and the viewing spot, then
	/// rebuilds the info bar from HitCollider.
	/// </summary>
	public virtual void FrontMoveDone()
	{
		RuntimeServices.SetProperty(this.FPC.GetComponent("JS_MouseLook_WhenMouseDown"), "enabled", true);
		RuntimeServices.SetProperty(this.FPC.GetComponent("JS_MouseLook_WhenMouseDown"), "rotationX", ((float) 0));
		RuntimeServices.SetProperty(this.StandardCamera.GetComponent("JS_MouseLook_WhenMouseDown"), "enabled", true);
		RuntimeServices.SetProperty(this.StandardCamera.GetComponent("JS_MouseLook_WhenMouseDown"), "rotationY", ((float) 0));
		MuseumController.SceneLoading = false;
		this.CenteredPosition = Vector3.zero;
		this.ShowBottomBar();
	}
	
	/// <summary>
	/// Coroutine that checks for and installs a newer catalogue. It compares the remote config's
	/// release with MuseumController.application_release and reports progress by overwriting that
	/// string. On success it saves and loads the catalogue, then the config.
	/// </summary>
	public virtual IEnumerator ApplicationDatasUpdate()
	{
		string ConfigFileXML = MuseumController.mediasfolder + "updates/XML/config.xml";
		WWW www_config = new WWW(ConfigFileXML);
		string currentversion = MuseumController.application_release;
		MuseumController.application_release = ": CHECKING for UPDATES. PLEASE WAIT...";
		// Waits for the WWW download to finish before the error check.
		yield return www_config;
		if (www_config.error != null)
		{
			MuseumController.application_release = ": UPDATE ERROR.";
			MonoBehaviour.print("XML CONFIG download failed. (Incorrect link or no Connection) " + ConfigFileXML + " " + www_config.error);
			yield break;
		}
		// Editor mode refuses only after the config has downloaded, and leaves the files
		// untouched.
		if (Application.isEditor)
		{
			MuseumController.application_release = currentversion + " CAN'T UPDATE IN Editor Mode !";
			yield break;
		}
		XmlDocument update_info = new XmlDocument();
		update_info.XmlResolver = null;
		// The text is URL-unescaped before parsing, while the saved files keep the raw downloaded
		// text.
		update_info.LoadXml(WWW.UnEscapeURL(www_config.text));
		// The config needs an "application" element with a "release" attribute. An equal string
		// means no update.
		string new_application_release = update_info.GetElementsByTagName("application").Item(0).Attributes["release"].Value;
		if (new_application_release == currentversion)
		{
			MuseumController.application_release = currentversion + " is up to date.";
			yield break;
		}
		string DataBaseXML = MuseumController.mediasfolder + "updates/XML/4unity.xml";
		WWW www = new WWW(DataBaseXML);
		yield return www;
		if (www.error != null)
		{
			// Nothing is saved, so the next check finds the new release again.
			MuseumController.application_release = ": UPDATE ERROR.";
			MonoBehaviour.print("XML DATAS download failed. (Incorrect link?) " + DataBaseXML);
			yield break;
		}
		else
		{
			// Saved into the XML subfolder that GetXMLdatas reads first on later starts.
			this.WriteFile("XML" + Path.DirectorySeparatorChar + "4unity.xml", www.text);
			this.xml_datas.LoadXml(WWW.UnEscapeURL(www.text));
		}
		// The config is saved and applied only once the catalogue is in.
		this.WriteFile("XML" + Path.DirectorySeparatorChar + "config.xml", www_config.text);
		MuseumController.xml.LoadXml(WWW.UnEscapeURL(www_config.text));
		MuseumController.application_release = currentversion + " : UPDATED with SUCCESS to version " + new_application_release;
	}
	
	/// <summary>
	/// Loads the catalogue once at Start. The web player always uses the remote copy, and
	/// standalone builds prefer dataPath/XML/4unity.xml when it exists. Unlike the update path, the
	/// text is not URL-unescaped. On failure xml_datas stays empty, so no title, bar or media card
	/// can be found.
	/// </summary>
	public virtual IEnumerator GetXMLdatas()
	{
		string DataBaseXML = (!Application.isWebPlayer) ? ((!File.Exists(Application.dataPath + Path.DirectorySeparatorChar + "XML" + Path.DirectorySeparatorChar + "4unity.xml")) ? "http://medias.museum-archive.example/3D/medias/updates/XML/4unity.xml" : "file://" + Application.dataPath + "/XML/4unity.xml") : "http://medias.museum-archive.example/3D/medias/updates/XML/4unity.xml";
		WWW www = new WWW(DataBaseXML);
		yield return www;
		if (www.error == null)
		{
			this.xml_datas.LoadXml(www.text);
		}
		else
		{
			MonoBehaviour.print("XML DATAS download failed. (Incorrect link?) " + DataBaseXML);
		}
	}
	
	public virtual void ViewPresentationVideo()
	{
		// Opens the card for the fixed id "How-to-use", which needs a matching catalogue entry.
		this.currentObjId = "How-to-use";
		this.ViewMediaCard();
	}
	
	/// <summary>
	/// Opens the media card only when the catalogue has the object. relatedkey is chosen from the
	/// last scene: "photographe" after Seenby_3 to Seenby_6, "ean" otherwise, and the VG_GG videos
	/// are paused. The panel opens with audio muted and GUI_VIEWER is asked for the object's data.
	/// </summary>
	public virtual void ViewMediaCard()
	{
		if (this.xml_datas.GetElementsByTagName("ref_" + this.currentObjId).Item(0) != null)
		{
			object theLastSceneName = UnityRuntimeServices.GetProperty(this.gameObject.GetComponent("MuseumController"), "LastSceneName");
			if (RuntimeServices.EqualityOperator(theLastSceneName, "VG_GG"))
			{
				MediaGUI.relatedkey = "ean";
				GameObject.Find("VideoRemoters/video1_trigger").SendMessage("PauseVideoInScene");
				GameObject.Find("VideoRemoters/video2_trigger").SendMessage("PauseVideoInScene");
			}
			else if (RuntimeServices.EqualityOperator(theLastSceneName, "Seenby_3") || RuntimeServices.EqualityOperator(theLastSceneName, "Seenby_4") || RuntimeServices.EqualityOperator(theLastSceneName, "Seenby_5") || RuntimeServices.EqualityOperator(theLastSceneName, "Seenby_6"))
			{
				MediaGUI.relatedkey = "photographe";
			}
			else
			{
				MediaGUI.relatedkey = "ean";
			}
			this.currentObjTitle = this.xml_datas.GetElementsByTagName("ref_" + this.currentObjId).Item(0).Attributes["l"].Value;
			this.OpenFloatingPanel(true);
			GameObject theViewer = GameObject.Find("GUI_VIEWER");
			theViewer.SendMessage("RequestMediaData", new object[]{this.currentObjId, true});
		}
	}
	
	/// <summary>
	/// Hands the screen to a floating panel. It clears cursor, map, bar and viewing spot, and sets
	/// SceneLoading, which stops LateUpdate and OnGUI. Both mouse-look components are disabled
	/// until CloseFloatingPanel.
	/// </summary>
	public virtual void OpenFloatingPanel(bool MuteAudio)
	{
		this.CenteredPosition = Vector3.zero;
		Screen.showCursor = true;
		this.Rollover = false;
		if (MuteAudio)
		{
			this.gameObject.SendMessage("AudioFadeOUT");
		}
		this.MapIsActive = false;
		this.MapButtonVisible = false;
		this.BottomBarVisible = false;
		MuseumController.SceneLoading = true;
		RuntimeServices.SetProperty(this.FPC.GetComponent("JS_MouseLook_WhenMouseDown"), "enabled", false);
		RuntimeServices.SetProperty(this.StandardCamera.GetComponent("JS_MouseLook_WhenMouseDown"), "enabled", false);
	}
	
	/// <summary>
	/// Reverses OpenFloatingPanel, optionally fading audio back in, and shows the map button again.
	/// </summary>
	public virtual void CloseFloatingPanel(bool UnMuteAudio)
	{
		if (UnMuteAudio)
		{
			this.gameObject.SendMessage("AudioFadeIN");
		}
		MuseumController.SceneLoading = false;
		RuntimeServices.SetProperty(this.FPC.GetComponent("JS_MouseLook_WhenMouseDown"), "enabled", true);
		RuntimeServices.SetProperty(this.StandardCamera.GetComponent("JS_MouseLook_WhenMouseDown"), "enabled", true);
		this.MapButtonVisible = true;
	}
	
	public virtual void ShowBottomBar()
	{
		this.LastBottomBarRect = this.BottomBarRect;
		iTween.Stop("LookTo");
		// Crops the thumbnail from the mesh's uv[0] and uv[3] corners, so the mesh needs at least
		// four UVs and the texture must be readable. On 1024x512, uv0 (0.25, 0.5) and uv3 (0.75,
		// 1) give x 256, y 256, width 512, height 256.
		Mesh m = ((MeshFilter) this.HitCollider.GetComponent(typeof(MeshFilter))).mesh;
		this.currentObj = ((Texture2D) this.HitCollider.renderer.material.mainTexture);
		Vector4 subTextureRect = new Vector4();
		int currentTexture_w = this.currentObj.width;
		int currentTexture_h = this.currentObj.height;
		subTextureRect.x = currentTexture_w * m.uv[0].x;
		subTextureRect.y = currentTexture_h * m.uv[0].y;
		subTextureRect.z = currentTexture_w * m.uv[3].x;
		subTextureRect.w = currentTexture_h * m.uv[3].y;
		subTextureRect.z = subTextureRect.z - subTextureRect.x;
		subTextureRect.w = subTextureRect.w - subTextureRect.y;
		// A negative size means those corners are reversed, so the whole texture is used instead.
		if (subTextureRect.z < 0 || subTextureRect.w < 0)
		{
			subTextureRect.x = 0;
			subTextureRect.y = 0;
			subTextureRect.z = currentTexture_w;
			subTextureRect.w = currentTexture_h;
		}
		// Width is the larger of the x and z extents, so walls facing either axis work. Bounds 2
		// along z, 0.1 along x and 1.5 tall give a ratio of about 1.33.
		float resultX = Mathf.Max(this.HitCollider.renderer.bounds.max.z - this.HitCollider.renderer.bounds.min.z, this.HitCollider.renderer.bounds.max.x - this.HitCollider.renderer.bounds.min.x);
		float resultY = this.HitCollider.renderer.bounds.max.y - this.HitCollider.renderer.bounds.min.y;
		this.VignetteRatio = resultX / resultY;
		Color[] pix = this.currentObj.GetPixels(((int) subTextureRect.x), ((int) subTextureRect.y), ((int) subTextureRect.z), ((int) subTextureRect.w));
		// A thumbnail kept from a bar hidden without W_EndClose is freed before it is replaced.
		UnityEngine.Object.Destroy(this.vignette);
		this.vignette = new Texture2D(((int) subTextureRect.z), ((int) subTextureRect.w), TextureFormat.ARGB32, false);
		this.vignette.SetPixels(0, 0, ((int) subTextureRect.z), ((int) subTextureRect.w), pix);
		this.vignette.Apply();
		this.BottomBarVisible = true;
		this.BottomBarRect = new Rect(((float) 0), ((float) (Screen.height - 64)), ((float) Screen.width), ((float) 64));
	}
	
	/// <summary>
	/// Slides the bar off the bottom in 0.2 s with ValueTo. W_UpdateOnMoveTo stores each step, and
	/// W_EndClose hides the bar and frees the thumbnail. BottomBarVisible stays true during the
	/// slide, so the bar keeps drawing.
	/// </summary>
	public virtual void CloseBottomBar()
	{
		this.CenteredPosition = Vector3.zero;
		this.LastBottomBarRect = new Rect(((float) 0), ((float) Screen.height), ((float) Screen.width), ((float) Screen.height));
		iTween.ValueTo(this.gameObject, new Boo.Lang.Hash { { "from", this.BottomBarRect }, { "to", this.LastBottomBarRect }, { "easetype", "easeOutSine" }, { "time", 0.2f }, { "oncomplete", "W_EndClose" }, { "oncompletetarget", this.gameObject }, { "onupdate", "W_UpdateOnMoveTo" }, { "onupdatetarget", this.gameObject } });
	}
	
	/// <summary>
	/// Puts the bar just off the side of the screen where the mouse is and returns the mouse
	/// position with x zeroed. With width 1024 and mouse x 300, the bar x becomes -1024.
	/// </summary>
	public virtual Vector3 GetInitialBottomBarPosition()
	{
		Vector3 he = Input.mousePosition;
		this.BottomBarRect.y = (((float) (Screen.height - 64)));
		if (he.x <= Screen.width / 2)
		{
			he.x = 0;
			this.BottomBarRect.x = (((float) (0 - Screen.width)));
		}
		else
		{
			he.x = 0;
			this.BottomBarRect.x = ((float) Screen.width);
		}
		return he;
	}
	
	/// <summary>
	/// End of the close slide: hides the bar and frees the thumbnail texture.
	/// </summary>
	public virtual void W_EndClose()
	{
		this.BottomBarVisible = false;
		UnityEngine.Object.Destroy(this.vignette);
		this.vignette = null;
	}
	
	/// <summary>
	/// Receives each intermediate rectangle from the ValueTo in CloseBottomBar.
	/// </summary>
	public virtual void W_UpdateOnMoveTo(Rect NewRect)
	{
		this.BottomBarRect = NewRect;
	}
}
