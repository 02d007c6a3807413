/*
 * While visible, keeps this object turned about its vertical axis toward the main camera each
 * frame. At Awake it also stores U_Ground's tint colour.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class ObjectFocusScript : MonoBehaviour
{
	public GameObject U_Ground;

	private Color ColorOrigin;

	public virtual void OnBecameVisible()
	{
		enabled = true;
	}

	public virtual void OnBecameInvisible()
	{
		enabled = false;
	}

	public virtual void Awake()
	{
		// U_Ground must be assigned before Awake, because its renderer is read here.
		ColorOrigin = U_Ground.renderer.material.GetColor("_TintColor");
	}

	public virtual void LateUpdate()
	{
		var offset = Camera.main.transform.position - transform.position;
		// This keeps only the height difference, so the object turns without tilting.
		offset.x = offset.z = 0;
		transform.LookAt(Camera.main.transform.position - offset);
	}
}
