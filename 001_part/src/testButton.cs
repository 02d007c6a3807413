/*
 * Draws two debug buttons. "destroy" removes the current slide wall, moves the visitor to x 1.05
 * and unloads unused assets. "build" sends BuildWall to the Photo Wall Generator object.
 */
using UnityEngine;
using System;

[Serializable]
public class testButton : MonoBehaviour
{
	
	public virtual void OnGUI()
	{
		var photoWall = GameObject.Find("Photo Wall Generator");
		if(GUI.Button(new Rect(10,200,100,20),"destroy"))
		{
			var childs = GameObject.Find("Photo Wall Generator/slides");
			UnityEngine.Object.Destroy(childs);
			var visitor = GameObject.Find("visitor");
			var visitorPosition = visitor.transform.position;
			visitorPosition.x=1.05F;
			visitor.transform.position = visitorPosition;
			Resources.UnloadUnusedAssets();
		}
		if(GUI.Button(new Rect(10,240,100,20),"build"))
		{
			photoWall.SendMessage("BuildWall");
		}
	}
}
