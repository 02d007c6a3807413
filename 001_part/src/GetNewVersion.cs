/*
 * Opens the update web page on click, then quits the application.
 */
using UnityEngine;

[System.Serializable]
public class GetNewVersion : MonoBehaviour
{
	public virtual void OnMouseUp()
	{
		Application.OpenURL("http://updates.example/maj.php");
		Application.Quit();
	}
}
