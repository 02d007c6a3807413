/*
 * Builds a clickable 3D text menu of filters, categories, subcategories and paged keywords from an
 * XML document downloaded from the server, then turns the user's picks into a query string for the
 * photo wall. Start downloads the XML, clones the text models under their parent objects and sets
 * fields on each button's script by reflection, so the button can call back into this component.
 * SetCat, SetSubCat, the keyword methods and the filter methods change the selection state
 * (catSelected, subCatSelected, keywordSelected, filterSelected). They find objects again through
 * the names given at creation: "cat_", "subcats_", "subcat_c_s", "keyword_c_s_id" and "filter_i".
 * SendDBRequest reads that state, builds the query and sends it to the wall object by message.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class UIGenerator : MonoBehaviour {

	string xmlURL;
	System.Xml.XmlDocument xmlResult;
	/// <summary>
	/// Filled in Start and read by ShowAllFilters, HideAllFilters and SendDBRequest, which turns a
	/// stored filter index back into its value attribute.
	/// </summary>
	System.Xml.XmlNodeList xmlFilters;
	System.Xml.XmlNodeList xmlCats;
	/// <summary>
	/// Reset for each category during Start. CreateKeywords overwrites xmlKeywords each time it
	/// runs, so xmlKeywords always holds the keywords of the last subcategory drawn.
	/// </summary>
	System.Xml.XmlNodeList xmlSubCats;
	System.Xml.XmlNodeList xmlKeywords;
	
	public GameObject filterTextModel;
	public GameObject catTextModel;
	public GameObject subCatTextModel;
	public GameObject keywordTextModel;
	
	public GameObject parentFilters;
	public GameObject parentCats;
	public GameObject parentSubCats;
	public GameObject parentKeywords;
	
	public GameObject nextPageKeywordsButton;
	public GameObject prevPageKeywordsButton;
	
	public int defaultCat;
	public int defaultSubCat = 2;
	public int defaultNbPagesKeywords = 2;

	/// <summary>
	/// Scratch slot holding the last button script fetched by its string name. Each creation loop
	/// overwrites it.
	/// </summary>
	object script; 

	/// <summary>
	/// -1 means nothing is selected. The values index into xmlCats and into a category's child
	/// nodes, and they are also built into object names.
	/// </summary>
	int catSelected = -1;
	int subCatSelected = -1;
	/// <summary>
	/// keywordSelected holds keyword id attributes and is kept sorted by AddKeyword. filterSelected
	/// holds filter indices.
	/// </summary>
	Array keywordSelected;
	Array filterSelected;

	/// <summary>
	/// Keyword paging state: a zero-based current page, 10 keywords per page, with the page count
	/// derived from nbKeywords.
	/// </summary>
	int indexKeywordPage;
	int nbKeywordPage;
	int nbKeywords;
	
	GameObject wallGenerator;


	GameObject keywordsBackground; 
	GameObject keywordsLink;                            

	/// <summary>
	/// Start clears this while it selects the default category, so SetSubCat does not send a
	/// request for that first selection.
	/// </summary>
	bool isQueryEnabled = true; 
	string filtersParam;
	/// <summary>
	/// Stays false if the download fails, and then SendDBRequest returns without sending anything.
	/// </summary>
	bool interfaceLoaded = false;
    
	public virtual IEnumerator Start () {
	
		xmlURL = MuseumController.libraryQuery + "interface.php";
		
		// Decorative UI stays hidden until the XML loads. It is shown again only on a successful
		// download.
		GameObject[] ui = GameObject.FindGameObjectsWithTag("UIDeco");
		
		for(int i=0; i<ui.Length; i++)
		{
			ui[i].renderer.enabled = false;
		}
		

		wallGenerator = GameObject.Find("Photo Wall Generator");
		keywordsBackground = GameObject.Find("Keyword Background");
		keywordsBackground.renderer.enabled = false;
		keywordsLink = GameObject.Find("Keyword Link");
		keywordsLink.renderer.enabled = false;
		
		
		keywordSelected = new Array();
		filterSelected = new Array();
		
		
		string error = string.Empty;
		
		WWW wwwXML = new WWW(error + xmlURL);
		
		// The coroutine resumes here only after the download has finished or failed.
		yield return wwwXML;
		
		if(wwwXML != null && wwwXML.isDone && wwwXML.error == null)
		{
			xmlResult = new System.Xml.XmlDocument();
			xmlResult.LoadXml(wwwXML.text);
			interfaceLoaded = true;
			
			System.Xml.XmlNodeList filtersNode = xmlResult.GetElementsByTagName("filters");
			// The param attribute of the first <filters> element becomes the query key for filters
			// in SendDBRequest.
			filtersParam = filtersNode[0].Attributes["param"].Value;
			
			xmlFilters = xmlResult.GetElementsByTagName("filter");
			
			for(int i=0; i<ui.Length; i++)
			{
				ui[i].renderer.enabled = true;
			}
			
			for(int idF=0; idF<xmlFilters.Count; idF++)
			{
				// The button receives the loop index idF, not this value. SendDBRequest maps the
				// index back to the value attribute.
				int filterID = int.Parse(xmlFilters[idF].Attributes["value"].Value);
				
				GameObject filter = (GameObject) Instantiate(filterTextModel, new Vector3(0,0,0), Quaternion.identity);
				filter.transform.name = "filter_" + idF;
				filter.transform.parent = parentFilters.transform;
				filter.transform.localScale = new Vector3(1,1,1);
				
				// Filters are stacked downward to fill one unit. With 4 filters, y is 0, -0.25,
				// -0.5 and -0.75.
				float initPosFilterY = (0- idF)* (1f/xmlFilters.Count);
	
				filter.transform.localPosition = new Vector3(0,initPosFilterY,0);
				filter.transform.localRotation = Quaternion.Euler(0,0,0);
				
				((TextMesh)filter.GetComponent(typeof(TextMesh))).text = xmlFilters[idF].Attributes["name"].Value;
				
				// The collider is added after the text is set, so Unity sizes it to the text's
				// bounds. Its depth is then flattened to 0.01.
				BoxCollider c = (BoxCollider) filter.AddComponent(typeof(BoxCollider));
				Vector3 filterSize = c.size;
				filterSize.z = 0.01f;
				c.size = filterSize;
				
				// The component is looked up by name, so its fields are set through
				// SetScriptProperty rather than by direct typed access.
				script=filter.GetComponent("FilterButton");
				SetScriptProperty(script, "filterID", idF);
				SetScriptProperty(script, "_UIGenerator", this);
			}
	
			
			xmlCats = xmlResult.GetElementsByTagName("cat");
			
			float initPosCatX = 0;
			for(int idCat=0; idCat<xmlCats.Count; idCat++)
			{
				int catID = int.Parse(xmlCats[idCat].Attributes["id"].Value);
				
				GameObject cat = (GameObject) Instantiate(catTextModel, new Vector3(0,0,0), Quaternion.identity);
				cat.transform.name = "cat_" + catID;
				cat.transform.parent = parentCats.transform;
				cat.transform.localScale = new Vector3(1,1,1);
				cat.transform.localPosition = new Vector3(initPosCatX,0,0);
				cat.transform.localRotation = Quaternion.Euler(0,0,0);
				
				
				((TextMesh)cat.GetComponent(typeof(TextMesh))).text = xmlCats[idCat].Attributes["name"].Value;
				
				BoxCollider c0 = (BoxCollider) cat.AddComponent(typeof(BoxCollider));
				Vector3 catSize = c0.size;
				catSize.z = 0.01f;
				c0.size = catSize;
				
				// Categories run left to right, each shifted by the width of the previous collider
				// plus 0.1.
				initPosCatX += c0.size.x+ 0.1f;
				
				script=cat.GetComponent("CatButton");
				SetScriptProperty(script, "catID", catID);
				SetScriptProperty(script, "_UIGenerator", this);
				
				if(catID == defaultCat)
					SetScriptProperty(script, "selected", true);
				
				
				xmlSubCats = xmlCats[idCat].ChildNodes;
				
				// Each category's subcategories get their own container, "subcats_<id>", which
				// ShowSubCatsFromCat looks up by name.
				GameObject subCatsParent = new GameObject("subcats_"+catID);
				subCatsParent.transform.parent = parentSubCats.transform;
				subCatsParent.transform.localPosition = new Vector3(0,0,0);
				subCatsParent.transform.localRotation = Quaternion.Euler(0,0,0);
				
				Array subCats = new Array();
				
				float deltaY = 0;
				for(int idSubCat=0; idSubCat<xmlSubCats.Count; idSubCat++)
				{
					int subCatID = int.Parse(xmlSubCats[idSubCat].Attributes["id"].Value);
					
					GameObject subCat = (GameObject) Instantiate(subCatTextModel, new Vector3(0,0,0), Quaternion.identity);
					subCat.transform.name = "subcat_" + catID + "_" + subCatID;
					subCat.transform.parent = subCatsParent.transform;
					subCat.transform.localScale = new Vector3(1,1,1);
					// x = 200 parks a subcategory off to the side. ShowSubCatsFromCat moves it to
					// x = 0 and HideAllSubCats moves it back to 200.
					subCat.transform.localPosition = new Vector3(200,deltaY,0);
					subCat.transform.localRotation = Quaternion.Euler(0,0,0);
					
					
					((TextMesh)subCat.GetComponent(typeof(TextMesh))).text = xmlSubCats[idSubCat].Attributes["name"].Value;
					
					BoxCollider c1 = (BoxCollider) subCat.AddComponent(typeof(BoxCollider));
					Vector3 subCatSize = c1.size;
					subCatSize.z = 0.01f;
					c1.size = subCatSize;
				
					deltaY -= c1.size.y+0.01f;
					
					script=subCat.GetComponent("SubCatButton");
					SetScriptProperty(script, "subCatID", subCatID);
					
					// relatedkey is optional. When the attribute is missing, the button gets an
					// empty string.
					if(xmlSubCats[idSubCat].Attributes["relatedkey"] != null)
						SetScriptProperty(script, "relatedkey", xmlSubCats[idSubCat].Attributes["relatedkey"].Value);
					else
						SetScriptProperty(script, "relatedkey", string.Empty);
						
					SetScriptProperty(script, "_UIGenerator", this);
					
					subCat.renderer.enabled = false;
					
					if(subCatID == defaultSubCat)
						SetScriptProperty(script, "selected", true);
					
					subCats.Push(subCat);
				}
				
				// A second pass spreads the subcategories over 0.98 units. Example: three items of
				// height 0.2 give a total of 0.6 and a margin of (0.98-0.6)/3 ≈ 0.127, so y is 0,
				// -0.327 and -0.653. With no subcategories, no item uses the margin.
				float totalHeight = 0;
				for(int idItem=0; idItem<subCats.length; idItem++)
				{
					totalHeight += ((BoxCollider)((GameObject)subCats[idItem]).GetComponent(typeof(BoxCollider))).size.y;				
				}
				
				float marginHeight = (0.98f - totalHeight) / subCats.length;
				
				deltaY = 0;
				
				for(int idItem=0; idItem<subCats.length; idItem++)
				{
					GameObject item = (GameObject)subCats[idItem];
					Vector3 itemPosition = item.transform.localPosition;
					itemPosition.y = deltaY;
					item.transform.localPosition = itemPosition;
					deltaY -= (((BoxCollider)item.GetComponent(typeof(BoxCollider))).size.y + marginHeight);
				}
			}
			
			// Queries are turned off only around the default selection and turned back on right
			// after.
			isQueryEnabled = false;
		
			SetCat(defaultCat);
		
			isQueryEnabled = true;
		}
		else
		{
			interfaceLoaded = false;
		}
	}
	
	
	/// <summary>
	/// c is used as an index into xmlCats. Picking the category that is already current does
	/// nothing.
	/// </summary>
	public virtual void SetCat (int c) {
		
		if(catSelected == c)
			return;
		
		GameObject link = GameObject.Find("Filter Link");
		if(link)
			link.renderer.enabled = true;
		
		// The keyword highlights are cleared while catSelected still names the old category,
		// because UnselectAllKeywordButtons builds object names from it.
		ShowKeywordsBackground(false);
		
		UnselectAllKeywordButtons();
		
		if(catSelected == c)
		{}
		else
		{
			if(catSelected != -1)
			{
				//Hides SubCats from last Cat
				HideAllSubCats();
			
				//Hide all Keywords 
				HideAllKeywords();
				
				//Hide page Keyword Buttons
				nextPageKeywordsButton.renderer.enabled = false;
				prevPageKeywordsButton.renderer.enabled = false;
				
				//Unselect Cat
				GameObject fromCat = GameObject.Find("cat_"+catSelected);
				fromCat.SendMessage("SetSelected",false);
			}
			
			// A category whose filter attribute is "0" hides every filter button.
			if(xmlCats[c].Attributes["filter"].Value == "0")
				HideAllFilters();
			else
				ShowAllFilters();
			
			
			
			// The old subcategory name is built before catSelected changes below.
			GameObject fromSubCat = GameObject.Find("subcat_"+catSelected+"_"+subCatSelected);
			if(fromSubCat)
				fromSubCat.SendMessage("SetSelected",false);
	
		
			//Sets current Cat
			
			ShowSubCatsFromCat(c,true);
			catSelected = c;
			
			float p=0;
			
			// defsel gives the child index of the category's default subcategory.
			int defaultSubCatFromCat = int.Parse(xmlCats[catSelected].Attributes["defsel"].Value);
			
			switch(catSelected)
			{
				// Category 3 has no default subcategory. Its request is sent in the block after
				// the switch.
				case 3: // bio
				subCatSelected = -1;
				break;
				
				default:
				System.Xml.XmlNode subCat = xmlCats[catSelected].ChildNodes[defaultSubCatFromCat];
				// p is the keyword count divided by 10. For example, 23 keywords give 2.3.
				p=subCat.ChildNodes.Count/10f;
				string recat = subCat.Attributes["relatedkey"].Value;
				// The positional arguments are id, percentile, dontSendDBRequest = false,
				// setAnyway = true and relatedkey.
				SetSubCat(new Array(defaultSubCatFromCat, p,false, true,recat));
				break;
			}

			//Selects Cat
			GameObject toCat = GameObject.Find("cat_"+catSelected);
			toCat.SendMessage("SetSelected",true);
		}
		
		
		if(catSelected == 3)
			//search bio		
			SendDBRequest();

	}
	
	/// <summary>
	/// Takes an array of five values: subcategory index, percentile, dontSendDBRequest, setAnyway
	/// and related key, cast in that order.
	/// </summary>
	public virtual void SetSubCat (Array p) {
		int id = (int)p[0]; float percentile = (float)p[1]; // not sure it is revelant to keep but well
		bool dontSendDBRequest = (bool)p[2];
		bool setAnyway = (bool)p[3];
		string relatedcat = (string)p[4]; // default cat of subcat
		
		var showBioOnSubCat = false; 
		
		// The static related key is set before anything else, even when the subcategory does not
		// change.
		MediaGUI.relatedkey = relatedcat; // we set here what it will be in the future (via the getter)
		
		//Hide all Keywords 
		UnselectAllKeywordButtons();
		HideAllKeywords();
		EmptyFilter();
		// Sent on this GameObject, so every component on it that has resetField receives the
		// message.
		gameObject.SendMessage("resetField");
		
		// *********************************
		// handle change from one subcat to another (unselect the old one, select the new)
		// *********************************
		if(setAnyway || subCatSelected != id)
		{
			
			
			GameObject fromSubCat = GameObject.Find("subcat_"+catSelected+"_"+subCatSelected);
			
			if(fromSubCat)
				fromSubCat.SendMessage("SetSelected",false);
				
			GameObject toSubCat = GameObject.Find("subcat_"+catSelected+"_"+id);
				
			if(toSubCat)
				toSubCat.SendMessage("SetSelected",true);
				
			
			// In category 3 a subcategory acts as an action, not a toggle. Its highlight is
			// removed at once, the bio view opens below, and subCatSelected goes back to -1.
			if(catSelected == 3)
			{ // bio special case
				showBioOnSubCat = true;

				GameObject.Find("subcat_"+catSelected+"_"+id).SendMessage("SetSelected",false);
			}
		}
		// Keywords always restart at page 0 when a subcategory is chosen.
		ShowKeywordsFromCatsAndSubCats (catSelected, id, 0);
		
		subCatSelected = id;
		if(showBioOnSubCat)
		{
			showBioFromSubCat(subCatSelected);
			subCatSelected = -1;
		}
		else
		{
			// A request is sent only when queries are enabled, the caller did not suppress it, and
			// a subcategory is chosen.
			if(isQueryEnabled)
			if(!dontSendDBRequest)
			if(id != -1)
				SendDBRequest();
		}
		
	}

	//SubCats
	public virtual void HideAllSubCats () {
	
		// Works on every object tagged SubCat, across all categories, not only the current one.
		GameObject[] allSubCats = GameObject.FindGameObjectsWithTag("SubCat");
		
		foreach(GameObject go in allSubCats)
		{
			go.renderer.enabled = false;
			Vector3 position = go.transform.localPosition;
			position.x = 200;
			go.transform.localPosition = position;
			go.SendMessage("SetSelected",false);
		}
	}
	
	/// <summary>
	/// Sets visibility from flag but always moves x back to 0, so even a hidden subcategory is
	/// moved into place.
	/// </summary>
	public virtual void ShowSubCatsFromCat (int c, bool flag) {
		
		GameObject fromCats = GameObject.Find("subcats_"+c);
		
		foreach(Transform go in fromCats.transform)
		{
			go.renderer.enabled = flag;
			Vector3 position = go.transform.localPosition;
			position.x = 0;
			go.transform.localPosition = position;
		}
	}
	
	
	 
	//Keywords
	public virtual IEnumerator CreateKeywords (int idCat, int idSubCat) {
		
		xmlKeywords = xmlCats[idCat].ChildNodes[idSubCat].ChildNodes;
		nbKeywords = xmlKeywords.Count;
		nbKeywordPage = (int) Mathf.Ceil((float) nbKeywords / 10);
		
		//Creates Keywords according to nb of page and display that page

		if(nbKeywords >0)
		{
			int keywordPageFirstId = indexKeywordPage * 10;
			int keywordPageLastId = (nbKeywords-1 >= keywordPageFirstId + 9) ? keywordPageFirstId + 9 : nbKeywords - 1;
		
			// All keyword buttons of a page share this container, so HideAllKeywords can remove
			// them together through the path ParentsKeywords/keywords.
			GameObject parent = new GameObject("keywords");
			
			parent.transform.parent = parentKeywords.transform;
			parent.transform.localPosition = new Vector3(0,0,0);
			parent.transform.localRotation = Quaternion.Euler(0,0,0);
			
			for(int idKW=keywordPageFirstId;idKW<=keywordPageLastId; idKW++)
			{
				int keywordID = int.Parse(xmlKeywords[idKW].Attributes["id"].Value);
			
				GameObject keyword = (GameObject) Instantiate(keywordTextModel, new Vector3(0,0,0), Quaternion.identity);
				keyword.transform.name = "keyword_"+idCat+"_"+idSubCat+"_"+keywordID;
				keyword.transform.parent = parent.transform;
				keyword.transform.localScale = new Vector3(1,1,1);
				
				// Two columns of five, placed by absolute index. idKW = 7 gives column (7/5)%2 =
				// 1, so x = 1.9, and row 2, so y = -0.36. idKW = 13 gives x = 0 and y = -0.54.
				float initPosKwX = Mathf.FloorToInt((float) (idKW/5) ) % 2 * 1.9f;
				float initPosKwY = idKW % 5 * -0.18f;
				keyword.transform.localPosition = new Vector3(initPosKwX,initPosKwY,0);
				keyword.transform.localRotation = Quaternion.Euler(0,0,0);
				
				string keywordName = xmlKeywords[idKW].Attributes["name"].Value;
				((TextMesh)keyword.GetComponent(typeof(TextMesh))).text = (keywordName.Length <= 31) ? keywordName : keywordName.Substring(0,28) +"...";
				
				BoxCollider c = (BoxCollider) keyword.AddComponent(typeof(BoxCollider));
				Vector3 keywordSize = c.size;
				keywordSize.z = 0.01f;
				c.size = keywordSize;
				
				script=keyword.GetComponent("KeywordButton");
				SetScriptProperty(script, "keywordID", keywordID);
				SetScriptProperty(script, "_UIGenerator", this);
				
				}
			
			// The selected highlights are restored one frame after the buttons are made.
			yield return 1;
			
			for(int idKW=0;idKW<keywordSelected.length; idKW++)
			{
				if((int)keywordSelected[idKW] >= keywordPageFirstId && (int)keywordSelected[idKW] <= keywordPageLastId)
				{
				GameObject keyword = GameObject.Find("keyword_"+idCat+"_"+idSubCat+"_"+(keywordSelected[idKW]));
				if(keyword)
					keyword.GetComponent("KeywordButton").SendMessage("SetSelected",true);	
				}
			}
			
		}
	}
	
	public virtual void ShowKeywordsBackground (bool flag) {
		keywordsBackground.renderer.enabled = flag;                            
		keywordsLink.renderer.enabled = flag;   
	}
	
	public virtual void HideAllKeywords () {
		GameObject parent = GameObject.Find("ParentsKeywords/keywords");
		
		if(parent)
			Destroy(parent);
	}
	
	public virtual void ShowKeywordsFromCatsAndSubCats (int c, int s, int page) {
		// StartCoroutine runs CreateKeywords up to its first yield right away, so nbKeywords and
		// nbKeywordPage are already updated when the checks below read them.
		indexKeywordPage = page;
		
		//Creates Keywords according to nb of page and display that page
		StartCoroutine(CreateKeywords(c, s));
		
		//Count nb of selectable keywords inside cat and subcat and add links
		if(nbKeywords > 0)
		{
		//show keywordsBackground
		ShowKeywordsBackground(true);
		
		
		GameObject subCat = GameObject.Find("subcat_"+c+"_"+s);
		
		if(subCat)
		{
		// The link is aligned with the subcategory's row. Its x is the midpoint between the
		// subcategory's right edge and the background's left edge, and its x-scale is one tenth of
		// the gap. Example: edges at 1 and 3 give x = 2 and scale 0.2.
		Vector3 linkLocalPosition = keywordsLink.transform.localPosition;
		linkLocalPosition.y = subCat.transform.localPosition.y;
		keywordsLink.transform.localPosition = linkLocalPosition;
		
		float edgeOfBackground = keywordsBackground.transform.position.x - ((BoxCollider) keywordsBackground.GetComponent(typeof(BoxCollider))).size.x * keywordsBackground.transform.localScale.x/2;
					
		float edgeOfCat = subCat.transform.position.x + ((BoxCollider) subCat.GetComponent(typeof(BoxCollider))).size.x;

		Vector3 linkPosition = keywordsLink.transform.position;
		linkPosition.x = edgeOfCat + (edgeOfBackground - edgeOfCat) / 2;
		keywordsLink.transform.position = linkPosition;
		 
		float linkWidth = (edgeOfBackground - edgeOfCat) / 10;
		Vector3 linkScale = keywordsLink.transform.localScale;
		linkScale.x = linkWidth;
		keywordsLink.transform.localScale = linkScale;
		}
		}
		else
			ShowKeywordsBackground(false);
		
		// With 3 pages, page 0 shows only the next button and page 2 shows only the previous one.
		// With no keywords the page count is 0, so both are hidden.
		if(page > 0)
			prevPageKeywordsButton.renderer.enabled = true;
		else
			prevPageKeywordsButton.renderer.enabled = false;
		
		if(page < nbKeywordPage-1)
			nextPageKeywordsButton.renderer.enabled = true;
		else
			nextPageKeywordsButton.renderer.enabled = false;
		}
		

	
	
	/// <summary>
	/// Adds an id once and keeps the list sorted. A request is sent even if the id was already
	/// there.
	/// </summary>
	public virtual void AddKeyword (int k) {
		bool exist = false;
		
		for(int i=0; i<keywordSelected.length; i++)
		{
			if(k == (int)keywordSelected[i])
			{
				exist = true;
				break;
			}
		}
		
		if(exist == false)
		{
			keywordSelected.Push(k);
			keywordSelected.Sort();
		}
		
		SendDBRequest();
	}
	
	/// <summary>
	/// Removes the first match, if there is one. A request is sent either way.
	/// </summary>
	public virtual void DeleteKeyword (int k) {
		bool exist = false;
		int i=0;
		
		for(; i<keywordSelected.length; i++)
		{
			if(k == (int)keywordSelected[i])
			{
				exist = true;
				break;
			}
		}
		
		if(exist == true)
		{
			keywordSelected.RemoveAt(i);

		}
		
		SendDBRequest();
	}
	
	/// <summary>
	/// Builds the names from the current catSelected and subCatSelected, so it must run before
	/// either one changes. It always empties the list.
	/// </summary>
	public virtual void UnselectAllKeywordButtons () {
	
		for(int i=0; i<keywordSelected.length; i++)
		{
			string name = "keyword_"+catSelected+"_"+subCatSelected+"_"+keywordSelected[i];
			
			GameObject keyword = GameObject.Find(name);
			
			if(keyword)
			{
				script=keyword.GetComponent("KeywordButton");
				((Component)script).SendMessage("SetSelected", false);
			}
		}
		
		keywordSelected.Clear();
	}
	
	/// <summary>
	/// operation is a page offset such as +1 or -1. It is not range-checked here; only the
	/// visibility of the page buttons limits it.
	/// </summary>
	public virtual void DisplayKeywordPage (int operation) {
	

	HideAllKeywords();
	//Show new KeywordsPage
	ShowKeywordsFromCatsAndSubCats(catSelected, subCatSelected, indexKeywordPage+operation);
	
	}
	
	//Filters
	
	public virtual void AddFilter (int f) {
		// Adds a filter index once, with no sorting, then sends a request.
		bool exist = false;
		
		for(int i=0; i<filterSelected.length; i++)
		{
			if(f == (int)filterSelected[i])
			{
				exist = true;
				break;
			}
		}
		
		if(exist == false)
		{
			filterSelected.Push(f);
		}
			
		SendDBRequest();
	}
	
	public virtual void DeleteFilter (int f) {
		bool exist = false;
		int i=0;
		
		for(; i<filterSelected.length; i++)
		{
			if(f == (int)filterSelected[i])
			{
				exist = true;
				break;
			}
		}
		
		if(exist == true)
		{
			filterSelected.RemoveAt(i);
		}
		
		SendDBRequest();
	}
	
	/// <summary>
	/// The three values are filter index, dontSendDBRequest and dontResetAlreadySelectedFilter.
	/// With the third flag set, choosing the filter that is already first turns it off. Otherwise
	/// the filter becomes the only one selected.
	/// </summary>
	public virtual void SetFilter (Array @params) {
		int f = (int)@params[0];
		bool dontSendDBRequest = (bool)@params[1];
		bool dontResetAlreadySelectedFilter = (bool)@params[2];
		
		if(dontResetAlreadySelectedFilter && filterSelected.length > 0 && (int)filterSelected[0] == f)
		{
		
			EmptyFilter();
			if(!dontSendDBRequest)
			SendDBRequest();
		
		}else{
		
		EmptyFilter();
		GameObject filter = GameObject.Find("filter_"+f);
		if(filter)
		filter.GetComponent("FilterButton").SendMessage("SetSelected", true);
		filterSelected.Push(f);
		if(!dontSendDBRequest)
		SendDBRequest();
		}
	}
	
	/// <summary>
	/// Unhighlights only the first stored filter, then replaces the list with a new empty one.
	/// </summary>
	public virtual void EmptyFilter () {
		if(filterSelected.length > 0)
		{
			GameObject filter = GameObject.Find("filter_"+filterSelected[0]);
			if(filter)
			filter.GetComponent("FilterButton").SendMessage("SetSelected", false);
		}
		filterSelected = new Array();
	}
	
	/// <summary>
	/// Relies on the names filter_0 to filter_(n-1) given in Start.
	/// </summary>
	public virtual void ShowAllFilters () {	
		for(int i=0; i<xmlFilters.Count; i++)
		{
			GameObject filter = GameObject.Find("filter_"+i);
			filter.renderer.enabled = true;
		}	
	}
	
	public virtual void HideAllFilters () {		
		for(int i=0; i<xmlFilters.Count; i++)
		{
			GameObject filter = GameObject.Find("filter_"+i);
			filter.renderer.enabled = false;
		}	
	}
	
	/// <summary>
	/// Subcategory 0 maps to viewing mode 1 and subcategory 1 to mode 2. Any other value maps to
	/// mode 0. The mode goes to GUI_VIEWER as DisplayBio.
	/// </summary>
	public virtual void showBioFromSubCat (int subCat) {
		int globalViewingMode = 0;
		
		if(subCat == 0)
			globalViewingMode = 1;
		else if (subCat == 1)
			globalViewingMode = 2;
			
		GameObject gui = GameObject.Find("GUI_VIEWER");
		gui.SendMessage("DisplayBio",globalViewingMode);
	}
	 
	
	/// <summary>
	/// For categories other than 3 the query looks like
	/// "?action=media&amp;&lt;filtersParam&gt;=v1§v2&amp;type=T&amp;&lt;param&gt;=k1§k2". The
	/// filter and keyword parts appear only when something is selected. Category 3 sends only
	/// "?action=media". subCatSelected is used as a child index into the category.
	/// </summary>
	public virtual void SendDBRequest () {
		
		if(!interfaceLoaded)
			return;
		
		string buildHttpRequest = "?action=media";
		
		if(catSelected != 3) // case of bio
		{
			//FILTER REQUEST
			if(filterSelected.length > 0)
			{
				Array tempRequest = new Array();
				
				foreach(int idFilter in filterSelected)
				{
					// Each stored index is turned back into that filter's value attribute, which
					// goes into the query unescaped.
					tempRequest.Push(xmlFilters[idFilter].Attributes["value"].Value);
				}
				
				buildHttpRequest += "&" + filtersParam + "="+tempRequest.join("§");
			}
			
			//subCat
			System.Xml.XmlNode subCat = xmlCats[catSelected].ChildNodes[subCatSelected];
			
			string h2 = "&type="+WWW.EscapeURL(subCat.Attributes["type"].Value);
			
			buildHttpRequest += h2;

			//CAT KEYWORD REQUEST
			if(keywordSelected.length > 0)
			{
				Array tempArray = new Array();
				foreach(int keywordID in keywordSelected)
				{
					// keywordSelected holds the ids the keyword buttons send, so each keyword is
					// found by its id attribute, and each name is URL-escaped.
					System.Xml.XmlNode keyword = subCat.SelectSingleNode("*[@id='"+keywordID+"']");
					tempArray.Push(WWW.EscapeURL(keyword.Attributes["name"].Value));
				}
				
				buildHttpRequest += "&"+subCat.Attributes["param"].Value+"="+tempArray.join("§");
			}
		}
		
		//Call for gui update here with build httpRequest
		Array temp = new Array();
		temp.Push(catSelected);
		temp.Push(subCatSelected);
		temp.Push(keywordSelected);
		temp.Push(filterSelected);
		temp.Push(buildHttpRequest);
		
		//Send Query to wall
		wallGenerator.SendMessage("RequestDB", temp);
	}
	
	
	/// <summary>
	/// Returns the menu to the no-category state. Setting catSelected to -1 means the next SetCat
	/// skips both its early return and the cleanup of a previous category.
	/// </summary>
	public virtual void HideUIForSearchText () {
		ShowKeywordsBackground(false);
		UnselectAllKeywordButtons();
		HideAllSubCats();
		HideAllKeywords();
		HideAllFilters();
		nextPageKeywordsButton.renderer.enabled = false;
		prevPageKeywordsButton.renderer.enabled = false;
		
		GameObject link = GameObject.Find("Filter Link");
		if(link)
			link.renderer.enabled = false;
		
		GameObject fromCat = GameObject.Find("cat_"+catSelected);
		if(fromCat)
		fromCat.SendMessage("SetSelected",false);
		
		catSelected = -1;	
	}
	
	/// <summary>
	/// Sets a public field first, then a public property with the same name. If neither exists,
	/// nothing happens. A null target throws at GetType.
	/// </summary>
	void SetScriptProperty (object target, string memberName, object value) {
		System.Type type = target.GetType();
		
		System.Reflection.FieldInfo field = type.GetField(memberName);
		if(field != null)
		{
			field.SetValue(target, value);
			return;
		}
		
		System.Reflection.PropertyInfo property = type.GetProperty(memberName);
		if(property != null)
			property.SetValue(target, value, null);
	}
	
	public virtual void Main () {
	
	}
}
