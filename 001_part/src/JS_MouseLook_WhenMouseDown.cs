/*
 * Rotates this object from mouse movement while the left button is held, in the mode chosen by
 * axes. MouseXAndY sets yaw from the current angle plus the mouse delta, and pitch from a clamped
 * running total. MouseX spins by a smoothed per-frame amount. The remaining mode eases pitch
 * toward a running target and clamps it.
 */
using System;
using UnityEngine;

[Serializable]
public class JS_MouseLook_WhenMouseDown : MonoBehaviour
{
	public RotationAxes axes = RotationAxes.MouseXAndY;

	public float SmoothingSpeed = 1f;

	public float sensitivityX = 15;

	public float sensitivityY = 15;

	public float minimumX = -360;

	public float maximumX = 360;

	public float minimumY = -60;

	public float maximumY = 60;

	public float rotationX;

	private float nrotationX;

	public float rotationY;

	private float nrotationY;

	private bool isactive;

	public virtual void Update()
	{
		if (Input.GetMouseButtonUp(0))
		{
			// On release, the current angles become the new targets and rotationX is zeroed, so
			// MouseX smoothing restarts from rest.
			nrotationX = rotationX;
			nrotationY = rotationY;
			rotationX = 0;
		}
		else if (Input.GetMouseButton(0))
		{
			if (axes == RotationAxes.MouseXAndY)
			{
				rotationX = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * sensitivityX;
				rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
				rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);
				// The pitch is negated, so moving the mouse up tilts the view up.
				transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
			}
			else if (axes == RotationAxes.MouseX)
			{
				nrotationX = Input.GetAxis("Mouse X") * sensitivityX;
				// With deltaTime 0.02 and SmoothingSpeed 1, rotationX moves only 2% of the way
				// toward the new delta each frame.
				rotationX = Mathf.Lerp(rotationX, nrotationX, Time.deltaTime * SmoothingSpeed);
				transform.Rotate(0, rotationX, 0);
			}
			else
			{
				nrotationY += Input.GetAxis("Mouse Y") * sensitivityY;
				rotationY = Mathf.Lerp(rotationY, nrotationY, Time.deltaTime * SmoothingSpeed);
				rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);
				transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
			}
		}
	}
}
