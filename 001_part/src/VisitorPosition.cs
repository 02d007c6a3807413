using UnityEngine;
using System;

/// <summary>
/// On the library's visitor, the camera rig the wall scrolls: each new wall query puts it back
/// where it started.
/// </summary>
[Serializable]
public class VisitorPosition : MonoBehaviour
{
	private Vector3 startPosition;
	
	public virtual void Start()
	{
		startPosition = transform.position;
	}
	
	public virtual void ResetVisitorPosition()
	{
		transform.position = startPosition;
	}
}
