/*
 * Switches the main camera to clear with a solid colour on Awake.
 */
using UnityEngine;

[System.Serializable]
public class _NewBehaviourScript : MonoBehaviour
{
	public _NewBehaviourScript ()
	{
	}
	
	public  void Awake ()
	{
		Camera.main.clearFlags=CameraClearFlags.SolidColor;
	}

}
