using System;

[System.Serializable]
public class SubCatButton : UnityEngine.MonoBehaviour
{
	public UnityEngine.Material textureOn;

	public UnityEngine.Material textureSelected;

	public int subCatID;

	public string relatedkey;

	public bool selected;

	private object clicked;

	public object _UIGenerator;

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
		// A press counts as a click only when it is released within 0.3 seconds of the press.
		if (Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityEngine.Time.time, clicked), 0.3f)))
		{
			// SetSubCat receives the id, the page fraction it does not use, false (send the request),
			// false (an already selected subcategory is not set again) and the related key.
			UnityScript.Lang.Array args = new UnityScript.Lang.Array(subCatID, 0f, false, false, relatedkey);
			UnityScript.Lang.UnityRuntimeServices.Invoke(_UIGenerator, "SendMessage", new object[2] { "SetSubCat", args }, typeof(UnityEngine.MonoBehaviour));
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
}
