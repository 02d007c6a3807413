/*
 * Downloads thumbnail search results as XML and lays them out as a wall of slide prefabs in rows,
 * which the camera rig can then scroll along. RequestDB clears the previous wall and resets the
 * camera, then fetches one of two URLs depending on the category. It passes the parsed document to
 * BuildWall, which stores the "th" nodes in the static xmlThumbnails and calls MakeWall. MakeWall
 * places up to 200 slides per pass, and MakeNewPartWall raises that limit by 200 and runs it
 * again. OnGUI shows a loading or no-result image, driven by the dbLoading and displayNoResult
 * flags.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class WallGenerator : MonoBehaviour
{
	public GameObject prefabH;
	public GameObject prefabV;
	public float ratioH=1.25F;
	public float ratioV=0.75F;
	public int NumberOfSlides=10;
	public int NumberOfLines=3;
	public float Space=1.2F;
	public float ScrollSpeed=1.01F;
	public float WheelSpeed=10F;
	public float WheelMinZ=-0.65F;
	public float WheelMaxZ=1.0F;
	public Camera wallCamera;
	public static XmlNodeList xmlThumbnails;
	public Texture2D loadingImage;
	public Texture2D noResultImage;
	private dynamic dbURLRequest;
	private dynamic dbURLRequestBio;
	private float WallLength;
	private XmlDocument xmlResult;
	/// <summary>
	/// These hold the x position and width ratio of the last slide placed in each of three rows, so
	/// MakeWall can continue each row.
	/// </summary>
	private UnityScript.Lang.Array endPos;
	private UnityScript.Lang.Array endRatio;
	private TextMesh tooltipText;
	private int loadingStatus=1;
	private WWW www;
	private bool dbLoading;
	private string urlBaseThumbnails;
	private int catSelected=-1;
	private int nbSlidesToDisplay;
	private int nbSlidesDisplayed;
	private dynamic slideFolder;
	private bool displayNoResult;
	private Vector3 screenPosTooltip;
			
	public virtual void Start()
	{
		var go_Tooltip = GameObject.Find("Tooltip");
		tooltipText = (TextMesh)go_Tooltip.GetComponent("TextMesh");
		tooltipText.text=string.Empty;
		var go_SeparateurHoriz = GameObject.Find("SeparateurHoriz");	
		screenPosTooltip = Camera.main.WorldToScreenPoint(go_SeparateurHoriz.transform.position);
	}
		
	public virtual void LateUpdate()
	{
		if(STATIC_Holder.GUIActive) return;
		
		// Scrolls only while the mouse is above the separator's screen height. The camera's
		// rotation.y quaternion component times ScrollSpeed is added to the parent's x, which is
		// clamped to 0..WallLength. For example, rotation.y 0.1 moves it about 0.101 per frame.
		if(!(Input.mousePosition.y<=screenPosTooltip.y))
		{
			var xPos = Mathf.Clamp(Camera.main.transform.parent.position.x+(Camera.main.transform.rotation.y*ScrollSpeed),0,(WallLength>=0)?WallLength:0);
			var newPos = Camera.main.transform.parent.position;
			newPos.x=xPos;
			Camera.main.transform.parent.position = newPos;
		}
	}
		
	public virtual void OnGUI()
	{
		var noResultRect = default(Rect);
		if(dbLoading)
		{
			// Centred horizontally; dividing the vertical gap by 2.5 puts it above centre. For
			// example, an 800-high screen and a 100-high image give y 280.
			noResultRect = new Rect((Screen.width-loadingImage.width)/2,(Screen.height-loadingImage.height)/2.5F,loadingImage.width,loadingImage.height);
			GUI.Label(noResultRect,loadingImage);
		}
				
		if(displayNoResult)
		{
			noResultRect = new Rect((Screen.width-noResultImage.width)/2,(Screen.height-noResultImage.height)/2.5F,noResultImage.width,noResultImage.height);
			GUI.Label(noResultRect,noResultImage);
		}
	}
		
	public virtual IEnumerator RequestDB(UnityScript.Lang.Array @params)
	{
		displayNoResult=false;
		var nbResults = GameObject.Find("NbResults");
		if(nbResults)
		{
			((TextMesh)nbResults.GetComponent("TextMesh")).text=string.Empty;
		}
		dbURLRequest = MuseumController.libraryQuery+"reqinit.php";
		dbURLRequestBio = MuseumController.libraryQuery+"requestBio.xml";
		dbLoading=true;
		// Any earlier request is disposed before a new one starts.
		if(www!=null)
		{
			www.Dispose();
		}
		var oldSlides = GameObject.Find("Photo Wall Generator/slides");
		if(oldSlides)
		{
			UnityEngine.Object.Destroy(oldSlides);
		}
		var cameraPosition = wallCamera.transform.localPosition;
		cameraPosition.x=0;
		wallCamera.transform.localPosition = cameraPosition;
		GameObject.Find("visitor").SendMessage("ResetVisitorPosition");
		Resources.UnloadUnusedAssets();
		// params[0] is the category and params[4] the query string appended to reqinit.php.
		// Category 3 fetches requestBio.xml instead, so the query is not used.
		catSelected=UnityBuiltins.parseInt((dynamic)@params[0]);
		string query = (string)@params[4];
		dbURLRequest += query;
		loadingStatus=1;
		if(catSelected==3)
		{
			www = new WWW((string)dbURLRequestBio);
		}
		else
		{
			www = new WWW((string)dbURLRequest);
		}
		yield return www;
		if(www!=null && (www.isDone && www.error==null))
		{
			xmlResult = new XmlDocument();
			xmlResult.XmlResolver = null;
			xmlResult.LoadXml(www.text);
			www.Dispose();
			www=null;
			loadingStatus=2;
			BuildWall();
		}
		else
		{
			print("ERROR "+www.error);
		}
	}
		
	/// <summary>
	/// Builds the wall from the last result; testButton's "build" calls it again.
	/// </summary>
	public virtual void BuildWall()
	{
		urlBaseThumbnails = MuseumController.libraryMediasFolder;
		WallGenerator.xmlThumbnails=xmlResult.GetElementsByTagName("th");
		// NumberOfSlides is overwritten with the number of results.
		NumberOfSlides = xmlThumbnails.Count;
		if(NumberOfSlides==0)
		{
			displayNoResult=true;
		}
		// The first pass is limited to 200 slides.
		nbSlidesToDisplay = Mathf.Min(200,NumberOfSlides);
		nbSlidesDisplayed=0;
		endPos=new UnityScript.Lang.Array(0F,0F,0F);
		endRatio=new UnityScript.Lang.Array(0F,0F,0F);
		slideFolder = new GameObject("slides");
		slideFolder.transform.parent=gameObject.transform;
		MakeWall();
	}
		
	/// <summary>
	/// Returns the "id" attribute of the thumbnail node at the boxed index.
	/// </summary>
	public virtual string GetIDFromIndex(object index)
	{
		var singleNode = xmlThumbnails[RuntimeServices.UnboxInt32(index)];
		return singleNode.Attributes["id"].Value;
	}
		
	public virtual IEnumerator MakeNewPartWall()
	{
		nbSlidesToDisplay=(Mathf.Min(checked(nbSlidesToDisplay+200),NumberOfSlides));
		dbLoading=(true);
		yield return new WaitForSeconds(0.5F);
		MakeWall();
	}
		
	public virtual void MakeWall()
	{
		dynamic singleNode = null;
		dynamic go = null;
		int z = 0;
		// Number of columns; for example, 200 slides over 3 lines gives ceil(66.67) = 67.
		var loop_back6 = Mathf.Ceil(UnityBuiltins.parseFloat(nbSlidesToDisplay)/UnityBuiltins.parseFloat(NumberOfLines));
		
		for(int i=0; i<loop_back6; ++i)
		{
			for(int j=0; j<NumberOfLines; ++j)
			{
				if(nbSlidesDisplayed<nbSlidesToDisplay)
				{
					// z counts grid slots from the start. Slots below nbSlidesDisplayed were
					// filled by an earlier pass and are skipped, so i stays the true column index.
					if(z>=nbSlidesDisplayed)
					{
						singleNode = xmlThumbnails[nbSlidesDisplayed];
						float ratio;
						// Wider than tall picks the horizontal prefab. Square or taller picks the
						// vertical one.
						if(UnityBuiltins.parseInt(singleNode.Attributes["w"].Value)>UnityBuiltins.parseInt(singleNode.Attributes["h"].Value))
						{
							go=(prefabH);
							ratio = ratioH;
						}
						else
						{
							go=(prefabV);
							ratio = ratioV;
						}
						float posZ;
						if(i==0)
						{
							if(ratio==ratioV)
							{
								// With the defaults, a vertical slide in the first column sits at
								// -0.375 + 0.15 = -0.225.
								posZ = (-ratioV/2)+(Space/8);
							}
							else
							{
								posZ = 0;
							}
						}
						else
						{
							// Adds half of both widths plus a small gap to the previous slide in
							// this row. For example, a horizontal slide at 0 followed by a
							// vertical one gives 0 + (1.25 + 0.75)/2 + 0.0667 ≈ 1.067.
							posZ = (float)endPos[j]+(((float)endRatio[j]+ratio)/2)+(Space/18);
						}
						// posZ becomes the x coordinate, and row j is raised by j*Space.
						var bricksClones = UnityEngine.Object.Instantiate(go,new Vector3(posZ,((Component)(this)).transform.position.y+(j*Space),((Component)(this)).transform.position.z),Quaternion.identity);
						endRatio[j] = ratio;
						endPos[j] = posZ;
						bricksClones.transform.parent=((Component)(this)).transform;
						var newIndex = checked("slide_"+nbSlidesDisplayed);
						bricksClones.name=newIndex;
						// The clone is still a child of this object at this point, so this path
						// finds its Plane; it moves under slideFolder later.
						var curSlide = GameObject.Find(gameObject.name+"/"+newIndex+"/Plane");
						var slideScale = curSlide.transform.localScale;
						slideScale.x=ratio;
						curSlide.transform.localScale = slideScale;
						dynamic slideScript = curSlide.GetComponent("SlideScript");
						slideScript.tbID=singleNode.Attributes["id"].Value;
						slideScript.indexWall=nbSlidesDisplayed;
						slideScript.totalResults=NumberOfSlides;
						if(catSelected!=3)
						{
							slideScript.tbSrc=urlBaseThumbnails+singleNode.Attributes["s"].Value;
							// A source with no ".jpg" gets a size suffix that matches its
							// orientation.
							if(slideScript.tbSrc.LastIndexOf(".jpg")==(-1))
							{
								if(UnityBuiltins.parseInt(singleNode.Attributes["w"].Value)>UnityBuiltins.parseInt(singleNode.Attributes["h"].Value))
								{
									slideScript.tbSrc = slideScript.tbSrc+"_240x188.jpg";
								}
								else
								{
									slideScript.tbSrc = slideScript.tbSrc+"_188x240.jpg";
								}
							}
						}
						else
						{
							slideScript.tbSrc = MuseumController.mediasfolder+"img/bio/"+singleNode.Attributes["s"].Value;
						}
						slideScript.tbInfo=singleNode.Attributes["i"].Value;
						slideScript.tooltipText=tooltipText;
						if(catSelected==3)
						{
							slideScript.willOpenBio=(true);
						}
						bricksClones.transform.parent=slideFolder.transform;
						++nbSlidesDisplayed;
						// When more than 200 results exist, the last slide of the pass is flagged
						// and given this generator.
						if(nbSlidesDisplayed==nbSlidesToDisplay && NumberOfSlides>200)
						{
							slideScript.triggerDisplayNextSlides=(true);
							slideScript.wallGenerator=(this);
						}
					}
					++z;
				}
			}
		}
		// The furthest x across the three rows, used by LateUpdate as the scroll limit.
		WallLength = Mathf.Max(Mathf.Max((float)endPos[0],(float)endPos[1]),(float)endPos[2]);
		dbLoading=(false);
	}
}
