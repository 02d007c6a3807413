/*
 * Downloads an XML config from the data folder with WWW, parses it into the shared xml field, then
 * logs the Hall entry; GetSceneInfo needs that load to have finished.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Xml;

[System.Serializable]
public class _GetNetXML_u3ToKILL : MonoBehaviour
{
	public  String Url;
	
	private XmlDocument xml;
	
	public _GetNetXML_u3ToKILL ()
	{
		Url="config.xml";
		xml=new XmlDocument();
	}
	
	public IEnumerator Start()
	{
		Url="file://"+Application.dataPath+"/"+Url;
		
		WWW www=new WWW(Url);
		yield return www;
		xml.LoadXml(WWW.UnEscapeURL(www.text));
		string[] xmlInfo = GetSceneInfo("Hall");
		print ("URL="+xmlInfo[0]+" SOUND="+xmlInfo[1]);

	}
	
	public string[] GetSceneInfo(String SceneName)
	{
		//Entitions des fonction de recuperation de l'url de la scene SceneName, et de la music
		String Url=xml.GetElementsByTagName(SceneName).Item(0).Attributes["url"].Value;
		String Sound=xml.GetElementsByTagName(SceneName).Item(0).Attributes["sound"].Value;
		return new String[] { Url, Sound };
	}	
}
