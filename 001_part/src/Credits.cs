/*
 * Loads a credits XML file from the media folder and draws it as a full-screen panel: category
 * titles run down the left, and the selected category's text shows on the right. DisplayCredits is
 * a coroutine that has to run first. On success it stores the "cat" and "title" element lists and
 * turns on GUIActive, and until then OnGUI draws nothing. Titles and categories are matched by
 * their index in document order. Closing the panel, or a failed download, sends CloseFloatingPanel
 * to the Visitor object.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class Credits : MonoBehaviour
{
	public GUISkin windowSkin;
	public GUIStyle backgroundPanel;
	public GUIStyle contentPanel;
	public GUIStyle TitleStyle1;
	public GUIStyle TitleStyle2;
	public GUIStyle TextStyle;
	public GUIStyle TextBoldStyle;
	public Texture2D redBackground;
	private int catSelected;
	private bool GUIActive;
	private string xmlURL;
	private WWW www;
	private dynamic xmlCats;
	private dynamic xmlCatsTitle;
	private Vector2 scrollPosition;
	
	public Credits()
	{
		scrollPosition = Vector2.zero;
	}
			
	public virtual void OnGUI()
	{
		if(!(GUIActive))
		{
			return;
		}
		GUI.skin = windowSkin;
		GUILayout.BeginArea(new Rect(0,0,Screen.width,Screen.height),string.Empty,backgroundPanel);
		var width = 940;
		var height = 740;
		// Centres the fixed 940x740 panel. For example, a 1280x800 screen gives posX 170 and posY
		// 30, and a screen smaller than the panel gives negative offsets.
		var posX = checked((((((Screen.width))-width))/2));
		var posY = checked((((((Screen.height))-height))/2));
		GUILayout.BeginArea(new Rect(posX,posY,width,height),string.Empty,contentPanel);
		if(GUI.Button(new Rect(875,9,61,32),"_close_",GUI.skin.GetStyle("CloseButton")))
		{
			GUIActive=(false);
			GameObject.Find("Visitor").SendMessage("CloseFloatingPanel",true);
		}
		GUILayout.BeginArea(new Rect(2,77,281,590),string.Empty,backgroundPanel);
		GUILayout.BeginVertical();
		// Each title becomes a button, and clicking it selects the "cat" element at the same
		// index.
		for(int i=0; RuntimeServices.ToBool(i<xmlCatsTitle.Count); ++i)
		{
			if(RuntimeServices.ToBool(GUILayout.Button(xmlCatsTitle[i].InnerText,(catSelected != i)?TitleStyle1:TitleStyle2)))
			{
				catSelected=(i);
			}
		}
		GUILayout.EndVertical();
		GUILayout.EndArea();
		GUI.DrawTexture(new Rect(298,77,1,595),redBackground,ScaleMode.StretchToFill,true,0);
		GUILayout.BeginArea(new Rect(323,77,525,590),string.Empty,backgroundPanel);
		scrollPosition = GUILayout.BeginScrollView(scrollPosition);
		GUILayout.BeginVertical();
		// DisplayCredits resets catSelected to 0, so the first category shows when the panel
		// opens.
		var xmlPiece = this.xmlCats[catSelected];
		var numComps = RuntimeServices.UnboxInt32(xmlPiece.ChildNodes.Count);
		
		// Only children named "b" (bold) or "t" (plain) are drawn, and any other child is skipped.
		for(int i=0; i<numComps; ++i)
		{
			var currComp = xmlPiece.ChildNodes[i];
			var compName = currComp.Name;
			if(RuntimeServices.EqualityOperator(compName,"b"))
			{
				GUILayout.Label(currComp.InnerText,TextBoldStyle);
				continue;
			}
			if(RuntimeServices.EqualityOperator(compName,"t"))
			{
				GUILayout.Label(currComp.InnerText,TextStyle);
			}
		}
		GUILayout.EndVertical();
		GUILayout.EndScrollView();
		// These three EndArea calls close the right column, the centred panel and the full-screen
		// background, innermost first. Their count must match the BeginArea calls above.
		GUILayout.EndArea();
		GUILayout.EndArea();
		GUILayout.EndArea();
	}
		
	public virtual IEnumerator DisplayCredits()
	{
		catSelected=(0);
		XmlDocument xmlResult = null;
		xmlURL = MuseumController.mediasfolder+"credits/credits.xml";
		www = new WWW(xmlURL);
		yield return www;
		if(www!=(null) && (www.isDone && www.error==(null)))
		{
			xmlResult = new XmlDocument();
			// With no resolver, external DTDs and entities referenced by the file are not fetched.
			xmlResult.XmlResolver = null;
			// The downloaded text is URL-unescaped before it is parsed.
			xmlResult.LoadXml(WWW.UnEscapeURL(((string)(www.text))));
			www.Dispose();
			www=(null);
			xmlCats = xmlResult.GetElementsByTagName("cat");
			xmlCatsTitle = xmlResult.GetElementsByTagName("title");
			xmlResult=(null);
			// Set once the request has succeeded, so OnGUI has its lists.
			GUIActive=(true);
		}
		else
		{
			// A failed request shows nothing and gives control back, as the close button does.
			www.Dispose();
			www=(null);
			GameObject.Find("Visitor").SendMessage("CloseFloatingPanel",true);
		}
	}
}
