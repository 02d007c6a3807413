/*
 * Shows a full-screen, paged biography reader for id 1 or 2, loading its text and photos at run
 * time. DisplayBio, run as a coroutine, hides the two wall cameras and downloads bio{id}.xml,
 * splitting it into pages at each p element. It then downloads bio_photos_{id}.unity3d as an asset
 * bundle, with loadingStatus moving through 1 (XML), 2 (bundle) and 3 (ready). OnGUI reads this
 * state on every GUI pass: it draws the panel while GUIActive is set, the current page at status 3
 * and a spinner at status 2. The close button starts ClearMemory, clears both the local and
 * STATIC_Holder flags and re-enables the cameras that DisplayBio looked up.
 */
using System;

[System.Serializable]
public class Biographies : UnityEngine.MonoBehaviour
{
	public UnityEngine.GUISkin windowSkin;

	public UnityEngine.GUIStyle backgroundPanel;

	public UnityEngine.GUIStyle contentPanel;

	public UnityEngine.GUIStyle TitleStyle1;

	public UnityEngine.GUIStyle TitleStyle2;

	public UnityEngine.GUIStyle TextStyle;

	public UnityEngine.GUIStyle redArrowPrevButton;

	public UnityEngine.GUIStyle redArrowNextButton;

	public UnityEngine.GUIStyle whiteArrowPrevButton;

	public UnityEngine.GUIStyle whiteArrowNextButton;

	public UnityEngine.Texture2D redBackground;

	public UnityEngine.Texture2D whiteBackground;

	public UnityEngine.Texture2D verticalBioTitle1;

	public UnityEngine.Texture2D verticalBioTitle2;

	public UnityEngine.Texture2D verticalBibliographyTitle1;

	/// <summary>
	/// Wall cameras found by DisplayBio and toggled by BioHideWallCameras and BioShowWallCameras;
	/// null until DisplayBio runs.
	/// </summary>
	private object camA;

	private object camB;

	public UnityEngine.Texture2D[] LoaderTexture;

	private bool GUIActive;

	private UnityEngine.Vector2 scrollPosition;

	private UnityEngine.Rect windowRect;

	private object xmlURL;

	private object bundleURL;

	/// <summary>
	/// NodeList of p elements, one per page, which OnGUI indexes with indexPage and ClearMemory
	/// sets to null.
	/// </summary>
	private object xmlPages;

	private int indexPage;

	private int nbPages;

	private UnityEngine.WWW www;

	private int loadingStatus;

	private UnityEngine.AssetBundle bundle;

	private UnityEngine.Texture2D texPhoto;

	/// <summary>
	/// Selects the title strip, title style, divider colour and arrow styles; DisplayBio sets it to
	/// 1 or 2.
	/// </summary>
	private int idBio;

	private int dprogress;

	public Biographies()
	{
		scrollPosition = UnityEngine.Vector2.zero;
		idBio = 1;
	}

	public virtual void OnGUI()
	{
		if (!GUIActive)
		{
			return;
		}
		UnityEngine.GUI.skin = windowSkin;
		UnityEngine.GUILayout.BeginArea(new UnityEngine.Rect(0f, 0f, (float)UnityEngine.Screen.width, (float)UnityEngine.Screen.height), string.Empty, backgroundPanel);
		int panelWidth = 940;
		int panelHeight = 740;
		// Centres the fixed 940 by 740 panel; for a 1280-wide screen, panelX = (1280 - 940) / 2 =
		// 170, and a screen smaller than the panel gives a negative offset.
		int panelX = checked(UnityEngine.Screen.width - panelWidth) / 2;
		int panelY = checked(UnityEngine.Screen.height - panelHeight) / 2;
		UnityEngine.GUILayout.BeginArea(new UnityEngine.Rect((float)panelX, (float)panelY, (float)panelWidth, (float)panelHeight), string.Empty, contentPanel);
		if (UnityEngine.GUI.Button(new UnityEngine.Rect((float)875, (float)9, (float)61, (float)32), "_close_", UnityEngine.GUI.skin.GetStyle("CloseButton")))
		{
			// StartCoroutine runs ClearMemory up to its first yield at once, so xmlPages is
			// already null and the page content is skipped for the rest of this pass.
			StartCoroutine_Auto(ClearMemory());
			STATIC_Holder.GUIActive = false;
			GUIActive = false;
			BioShowWallCameras();
		}
		UnityEngine.Texture2D texture = null;
		if (idBio == 1)
		{
			// For biography 1, pages after index 21 show the bibliography title strip instead.
			if (indexPage > 21)
			{
				texture = verticalBibliographyTitle1;
			}
			else
			{
				texture = verticalBioTitle1;
			}
		}
		else if (idBio == 2)
		{
			texture = verticalBioTitle2;
		}
		UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(2f, (float)78, 76f, (float)595), texture, (UnityEngine.ScaleMode)0, true, 0f);
		// Checks both values because after ClearMemory loadingStatus can still be 3 while xmlPages
		// is null; this guard then draws no content.
		if (loadingStatus == 3 && Boo.Lang.Runtime.RuntimeServices.ToBool(xmlPages))
		{
			object page = Boo.Lang.Runtime.RuntimeServices.GetSlice(this, "xmlPages", new object[1] { indexPage });
			int childCount = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(page, "ChildNodes"), "Count"));
			UnityEngine.AssetBundle assetBundle = bundle;
			object imageName = UnityScript.Lang.UnityRuntimeServices.GetProperty(Boo.Lang.Runtime.RuntimeServices.GetSlice(page, "Attributes", new object[1] { "img" }), "Value");
			if (!(imageName is string))
			{
				imageName = Boo.Lang.Runtime.RuntimeServices.Coerce(imageName, typeof(string));
			}
			// Loads the photo named by the page's img attribute from the bundle on every GUI pass.
			texPhoto = (UnityEngine.Texture2D)(object)assetBundle.Load((string)imageName);
			UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(83f, (float)78, 212f, (float)595), this.texPhoto, (UnityEngine.ScaleMode)0, true, 0f);
			UnityEngine.GUILayout.BeginArea(new UnityEngine.Rect(316f, (float)78, 553f, (float)600f), string.Empty, backgroundPanel);
			scrollPosition = UnityEngine.GUILayout.BeginScrollView(scrollPosition, new UnityEngine.GUILayoutOption[0]);
			UnityEngine.GUILayout.BeginVertical(new UnityEngine.GUILayoutOption[0]);
			// Walks the page's children in order: t nodes become titles in the biography's style,
			// d nodes become body text, and nodes with any other name are skipped.
			for (int i = 0; i < childCount; i = checked(i + 1))
			{
				object node = Boo.Lang.Runtime.RuntimeServices.GetSlice(page, "ChildNodes", new object[1] { i });
				object nodeName = UnityScript.Lang.UnityRuntimeServices.GetProperty(node, "Name");
				if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(nodeName, "t"))
				{
					// No gap above the first child, so a leading title sits at the top of the
					// scroll view.
					if (i > 0)
					{
						UnityEngine.GUILayout.Space((float)22);
					}
					if (idBio == 1)
					{
						UnityScript.Lang.UnityRuntimeServices.Invoke(typeof(UnityEngine.GUILayout), "Label", new object[2]
						{
							UnityScript.Lang.UnityRuntimeServices.GetProperty(node, "InnerText"),
							TitleStyle1
						}, typeof(UnityEngine.MonoBehaviour));
					}
					else if (idBio == 2)
					{
						UnityScript.Lang.UnityRuntimeServices.Invoke(typeof(UnityEngine.GUILayout), "Label", new object[2]
						{
							UnityScript.Lang.UnityRuntimeServices.GetProperty(node, "InnerText"),
							TitleStyle2
						}, typeof(UnityEngine.MonoBehaviour));
					}
					UnityEngine.GUILayout.Space((float)22);
				}
				else if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(nodeName, "d"))
				{
					UnityScript.Lang.UnityRuntimeServices.Invoke(typeof(UnityEngine.GUILayout), "Label", new object[2]
					{
						UnityScript.Lang.UnityRuntimeServices.GetProperty(node, "InnerText"),
						TextStyle
					}, typeof(UnityEngine.MonoBehaviour));
				}
			}
			UnityEngine.GUILayout.EndVertical();
			UnityEngine.GUILayout.EndScrollView();
			UnityEngine.GUILayout.EndArea();
			UnityEngine.Texture2D lineTexture = null;
			if (idBio == 1)
			{
				lineTexture = redBackground;
			}
			else if (idBio == 2)
			{
				lineTexture = whiteBackground;
			}
			UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(81f, (float)683, 797f, (float)1), lineTexture, (UnityEngine.ScaleMode)0, true, 0f);
			UnityEngine.GUIStyle arrowStyle = null;
			// Previous shows only after the first page and next only before the last; with nbPages
			// 3, next appears on indexes 0 and 1 and previous on 1 and 2.
			if (indexPage > 0)
			{
				if (idBio == 1)
				{
					arrowStyle = redArrowPrevButton;
				}
				else if (idBio == 2)
				{
					arrowStyle = whiteArrowPrevButton;
				}
				if (UnityEngine.GUI.Button(new UnityEngine.Rect((float)823, (float)695, (float)25, (float)28), string.Empty, arrowStyle) && indexPage > 0)
				{
					indexPage = checked(indexPage - 1);
				}
			}
			if (indexPage < checked(nbPages - 1))
			{
				if (idBio == 1)
				{
					arrowStyle = redArrowNextButton;
				}
				else if (idBio == 2)
				{
					arrowStyle = whiteArrowNextButton;
				}
				if (UnityEngine.GUI.Button(new UnityEngine.Rect((float)855, (float)695, (float)25, (float)28), string.Empty, arrowStyle) && indexPage < checked(nbPages - 1))
				{
					indexPage = checked(indexPage + 1);
				}
			}
		}
		// Closes the content panel and then the full-screen area, matching the two BeginArea calls
		// in reverse order.
		UnityEngine.GUILayout.EndArea();
		UnityEngine.GUILayout.EndArea();
		// Drawn after both areas close, so the loader is centred on the whole screen rather than
		// inside the panel.
		if (loadingStatus == 2)
		{
			dprogress = checked(dprogress + 1);
			// Whole percent of the download, e.g. progress 0.456 gives 45.
			float percent = UnityEngine.Mathf.Floor(www.progress * 100);
			// dprogress rises once per GUI pass, so the spinner cycles through LoaderTexture
			// entries 0 to 7 and needs at least eight; the box is centred by integer division,
			// e.g. (1280 - 60) / 2 = 610.
			UnityEngine.GUI.Label(checked(new UnityEngine.Rect((float)((UnityEngine.Screen.width - 60) / 2), (float)((UnityEngine.Screen.height - 60) / 2), 60f, 60f)), (UnityEngine.Texture)LoaderTexture[dprogress % 8]);
			UnityEngine.GUI.Label(checked(new UnityEngine.Rect((float)((UnityEngine.Screen.width - 60) / 2), (float)((UnityEngine.Screen.height - 60) / 2 + 4), 30f, 30f)), percent.ToString(), UnityEngine.GUI.skin.GetStyle("TextLoader"));
		}
	}

	/// <summary>
	/// Any id but 1 or 2 ends the coroutine at once without changing any state.
	/// </summary>
	public virtual System.Collections.IEnumerator DisplayBio(int id)
	{
		if (id != 1 && id != 2)
		{
			yield break;
		}
		xmlURL = Boo.Lang.Runtime.RuntimeServices.op_Addition(MuseumController.mediasfolder, "library/xml/");
		bundleURL = Boo.Lang.Runtime.RuntimeServices.op_Addition(MuseumController.mediasfolder, "library/AssetBundles/");
		camA = (UnityEngine.Camera)(object)UnityEngine.GameObject.Find("visitor/Wall Camera").GetComponent(typeof(UnityEngine.Camera));
		camB = (UnityEngine.Camera)(object)UnityEngine.GameObject.Find("visitor/Wall Camera/Interface Text Camera").GetComponent(typeof(UnityEngine.Camera));
		idBio = id;
		// Resets paging so each opened biography starts at its first page.
		indexPage = 0;
		nbPages = 0;
		STATIC_Holder.GUIActive = true;
		GUIActive = true;
		BioHideWallCameras();
		System.Xml.XmlDocument xmlResult = null;
		// Builds the XML address, e.g. id 2 gives xmlURL followed by bio2.xml.
		object xmlFileURL = Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", xmlURL, "bio"), id), ".xml");
		if (!(xmlFileURL is string))
		{
			xmlFileURL = Boo.Lang.Runtime.RuntimeServices.Coerce(xmlFileURL, typeof(string));
		}
		www = new UnityEngine.WWW((string)xmlFileURL);
		loadingStatus = 1;
		yield return www;
		// If the XML download fails, nothing else runs: loadingStatus stays 1, so OnGUI shows the
		// panel without content or loader until it is closed.
		if (www != null && www.isDone && !(www.error != (string)null))
		{
			xmlResult = new System.Xml.XmlDocument();
			// URL escapes in the downloaded text are undone before parsing.
			xmlResult.LoadXml(UnityEngine.WWW.UnEscapeURL(www.text));
			www.Dispose();
			www = null;
			xmlPages = xmlResult.GetElementsByTagName("p");
			xmlResult = null;
			nbPages = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(UnityScript.Lang.UnityRuntimeServices.GetProperty(xmlPages, "Count"));
			// The bundle is fetched only if ClearMemory has not reset loadingStatus to 0.
			if (loadingStatus != 0)
			{
				object bundleFileURL = Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", bundleURL, "bio_photos_"), id), ".unity3d");
				if (!(bundleFileURL is string))
				{
					bundleFileURL = Boo.Lang.Runtime.RuntimeServices.Coerce(bundleFileURL, typeof(string));
				}
				www = new UnityEngine.WWW((string)bundleFileURL);
				loadingStatus = 2;
				yield return www;
				// If the bundle download fails, loadingStatus stays 2 and www is kept, so OnGUI
				// goes on drawing the loader.
				if (www != null && www.isDone && !(www.error != (string)null))
				{
					bundle = www.assetBundle;
					www.Dispose();
					www = null;
					loadingStatus = 3;
				}
			}
		}
	}

	/// <summary>
	/// Sets loadingStatus to 0 only while a download is pending, so after a finished load the
	/// status stays 3.
	/// </summary>
	public virtual System.Collections.IEnumerator ClearMemory()
	{
		xmlPages = null;
		if (www != null)
		{
			loadingStatus = 0;
			www.Dispose();
			www = null;
		}
		if ((UnityEngine.Object)texPhoto != (UnityEngine.Object)null)
		{
			texPhoto = null;
		}
		if ((UnityEngine.Object)bundle != (UnityEngine.Object)null)
		{
			// Unload(false) leaves assets already loaded from the bundle in memory; texPhoto was
			// cleared above so UnloadUnusedAssets can free it.
			bundle.Unload(false);
			bundle = null;
			UnityEngine.Resources.UnloadUnusedAssets();
		}
		yield return null;
	}

	public virtual void BioHideWallCameras()
	{
		Boo.Lang.Runtime.RuntimeServices.SetProperty(camA, "enabled", false);
		Boo.Lang.Runtime.RuntimeServices.SetProperty(camB, "enabled", false);
	}

	public virtual void BioShowWallCameras()
	{
		Boo.Lang.Runtime.RuntimeServices.SetProperty(camA, "enabled", true);
		Boo.Lang.Runtime.RuntimeServices.SetProperty(camB, "enabled", true);
	}

	public virtual void Main()
	{
	}
}
