/// <summary>
/// Each LateUpdate, turns the object about its vertical axis only, so it faces the main camera.
/// </summary>
[System.Serializable]
public class Billboard : UnityEngine.MonoBehaviour
{
	public Billboard()
	{
	}

	public virtual void LateUpdate()
	{
		UnityEngine.Vector3 dir = ((UnityEngine.Component)UnityEngine.Camera.main).transform.position - ((UnityEngine.Component)this).transform.position;
		// Keeps only the height difference, so the look target sits at the object's own height.
		dir.x = (dir.z = 0f);
		((UnityEngine.Component)this).transform.LookAt(((UnityEngine.Component)UnityEngine.Camera.main).transform.position - dir);
	}

	public virtual void Main()
	{
	}
}
