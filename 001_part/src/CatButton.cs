/*
 * Acts as a category button: a press and release within 0.3 seconds sends SetCat with catID to
 * _UIGenerator, and SetSelected swaps between the two materials. Start applies the stored
 * selection, which is false unless it was set earlier.
 */
using System;

[System.Serializable]
public class CatButton : UnityEngine.MonoBehaviour
{
	public UnityEngine.Material textureOn;

	public UnityEngine.Material textureSelected;

	public int catID;

	private bool selected;

	private object clicked;

	public object _UIGenerator;

	public CatButton()
	{
	}

	public virtual void Start()
	{
		SetSelected(selected);
	}

	public virtual void OnMouseDown()
	{
		clicked = UnityEngine.Time.time;
	}

	public virtual void OnMouseUp()
	{
		// The time from press to release must be under 0.3 s, e.g. 10.0 to 10.25 passes; this
		// handler leaves the selection unchanged.
		if (Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityEngine.Time.time, clicked), 0.3f)))
		{
			UnityScript.Lang.UnityRuntimeServices.Invoke(_UIGenerator, "SendMessage", new object[2] { "SetCat", catID }, typeof(UnityEngine.MonoBehaviour));
		}
	}

	public virtual void SetSelected(bool v)
	{
		selected = v;
		if (selected)
		{
			((UnityEngine.Component)this).renderer.material = textureSelected;
		}
		else
		{
			((UnityEngine.Component)this).renderer.material = textureOn;
		}
	}

	public virtual void Main()
	{
	}
}
