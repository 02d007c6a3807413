/*
 * Acts as a filter button: a press and release within 0.3 seconds sends SetFilter to _UIGenerator,
 * with filterID and two flags packed into one array. SetSelected swaps the material, and Start
 * sets none, so the scene's material shows until SetSelected is called.
 */
using System;

[System.Serializable]
public class FilterButton : UnityEngine.MonoBehaviour
{
	public UnityEngine.Material textureOn;

	public UnityEngine.Material textureSelected;

	public int filterID;

	private bool selected;

	private object clicked;

	public object _UIGenerator;

	public FilterButton()
	{
	}

	public virtual void Start()
	{
	}

	public virtual void OnMouseDown()
	{
		clicked = UnityEngine.Time.time;
	}

	public virtual void OnMouseUp()
	{
		// Uses the same 0.3 s click window as the other buttons, measured from OnMouseDown.
		if (Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityEngine.Time.time, clicked), 0.3f)))
		{
			// SetFilter receives filterID, false (send the request) and true (a second click clears it).
			UnityScript.Lang.Array args = (System.Array)new object[3]
			{
				filterID,
				false,
				true
			};
			// The three values go as a single UnityScript Array because SendMessage passes only
			// one argument.
			UnityScript.Lang.UnityRuntimeServices.Invoke(_UIGenerator, "SendMessage", new object[2] { "SetFilter", args }, typeof(UnityEngine.MonoBehaviour));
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
