using UnityEngine;
using System.Collections;
using System;
using UnityScript.Lang;

/// <summary>
/// One slide of the photo wall, set up by WallGenerator: loads its thumbnail, shows its tooltip
/// while under the cursor, and a click opens its document (or its biography).
/// </summary>
[Serializable]
public class SlideScript : MonoBehaviour
{
	public string tbID;
	public int indexWall;
	public int totalResults;
	public string tbSrc;
	public string tbInfo;
	public TextMesh tooltipText;
	public bool willOpenBio;
	public bool triggerDisplayNextSlides;
	public WallGenerator wallGenerator;
	private float clicked;
	
	public virtual IEnumerator Start()
	{
		var www = new WWW(tbSrc);
		yield return www;
		if(www.error==null)
		{
			var tex = new Texture2D(4,4);
			www.LoadImageIntoTexture(tex);
			renderer.material.mainTexture = tex;
		}
		www.Dispose();
		// The last slide of a batch asks for the next batch once its thumbnail is in.
		if(triggerDisplayNextSlides)
		{
			wallGenerator.StartCoroutine(wallGenerator.MakeNewPartWall());
		}
	}
	
	public virtual void OnMouseEnter()
	{
		tooltipText.text=tbInfo;
	}
	
	public virtual void OnMouseExit()
	{
		tooltipText.text=string.Empty;
	}
	
	public virtual void OnMouseDown()
	{
		clicked=Time.time;
	}
	
	public virtual void OnMouseUp()
	{
		// A press counts as a click only when it is released within 0.3 seconds of the press.
		if(Time.time-clicked<0.3F)
		{
			var viewer = GameObject.Find("GUI_VIEWER");
			if(willOpenBio)
			{
				viewer.SendMessage("DisplayBio",UnityBuiltins.parseInt(tbID));
			}
			else
			{
				viewer.SendMessage("RequestMediaData",new object[]{tbID,true,indexWall,totalResults});
			}
		}
	}
}
