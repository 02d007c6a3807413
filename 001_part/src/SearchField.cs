using UnityEngine;
using System;

/// <summary>
/// The library's text search: Return hides the menus and sends the wall a query with the text.
/// MediaGUI and OneClickAndGo switch it off while a document is open or the library is left.
/// </summary>
[Serializable]
public class SearchField : MonoBehaviour
{
	private string searchText = string.Empty;
	
	public virtual void OnGUI()
	{
		searchText = GUI.TextField(new Rect(Screen.width-230,Screen.height-40,200,24),searchText);
		if(Input.GetKeyDown(KeyCode.Return) && searchText!=string.Empty)
		{
			gameObject.SendMessage("HideUIForSearchText");
			// Same shape as UIGenerator's request: category, subcategory, keywords, filters, query.
			GameObject.Find("Photo Wall Generator").SendMessage("RequestDB",new UnityScript.Lang.Array(-1,-1,new UnityScript.Lang.Array(),new UnityScript.Lang.Array(),"?action=media&search="+WWW.EscapeURL(searchText)));
		}
	}
	
	/// <summary>
	/// UIGenerator empties the field when a subcategory is chosen.
	/// </summary>
	public virtual void resetField()
	{
		searchText = string.Empty;
	}
}
