/*
 * Stretches this object's GUI texture over a 4000-pixel square from the screen origin.
 */
using UnityEngine;

[System.Serializable]
public class GUI_PixelInset_fullscreen : MonoBehaviour
{
	public virtual void Awake()
	{
		guiTexture.pixelInset = new Rect(0, 0, 4000, 4000);
	}
}
