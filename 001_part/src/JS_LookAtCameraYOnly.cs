/*
 * Each frame while visible, turns the parent about its vertical axis to face the main camera,
 * unless MediathequeActive is set.
 */
using System;
using UnityEngine;

[Serializable]
public class JS_LookAtCameraYOnly : MonoBehaviour
{
	public string id = "id";

	public string title = "title";

	public virtual void OnBecameVisible()
	{
		enabled = true;
	}

	public virtual void OnBecameInvisible()
	{
		enabled = false;
	}

	public virtual void LateUpdate()
	{
		if (!MuseumController.MediathequeActive)
		{
			var offset = Camera.main.transform.position - transform.parent.position;
			// This keeps only the height difference, so the parent aims at its own height and
			// never tilts.
			offset.x = offset.z = 0;
			transform.parent.LookAt(Camera.main.transform.position - offset);
		}
	}
}
