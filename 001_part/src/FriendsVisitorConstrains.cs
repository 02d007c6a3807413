/*
 * When DoButton is called, the Visitor object glides to this object's x and z over two seconds.
 * iTween then calls RotateTo on this object, which turns the FPC child about y to face
 * ObjectToLook. Start must run first so both objects are found.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class FriendsVisitorConstrains : MonoBehaviour
{
	public GameObject ObjectToLook;

	private GameObject FPC;

	private GameObject VISITOR;

	public virtual void Start()
	{
		VISITOR = GameObject.Find("ToKeep/Visitor");
		FPC = GameObject.Find("ToKeep/Visitor/FPC");
	}

	public virtual void DoButton()
	{
		// Cancels a turn still in progress so it cannot fight the new move.
		iTween.Stop(FPC, "LookTo");
		var visitor = VISITOR;
		var moveArgs = new Hash();
		moveArgs.Add("x", transform.position.x);
		moveArgs.Add("z", transform.position.z);
		moveArgs.Add("easetype", "easeOutSine");
		moveArgs.Add("time", 2.0f);
		// iTween calls this method by name, so renaming RotateTo breaks the chain.
		moveArgs.Add("oncomplete", "RotateTo");
		moveArgs.Add("oncompletetarget", gameObject);
		iTween.MoveTo(visitor, moveArgs);
	}

	public virtual void RotateTo()
	{
		var firstPersonController = FPC;
		var lookArgs = new Hash();
		lookArgs.Add("looktarget", ObjectToLook.transform.position);
		lookArgs.Add("axis", "y");
		lookArgs.Add("easetype", "easeOutSine");
		lookArgs.Add("time", 1.5f);
		iTween.LookTo(firstPersonController, lookArgs);
	}
}
