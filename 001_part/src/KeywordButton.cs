/*
 * Acts as a toggle for one keyword: each quick click flips its selection and tells _UIGenerator to
 * add or remove keywordID. Start shows textureOn, which matches the initial unselected state.
 */
using System;

[System.Serializable]
public class KeywordButton : UnityEngine.MonoBehaviour
{
	public UnityEngine.Material textureOn;

	public UnityEngine.Material textureSelected;

	public int keywordID;

	private bool selected;

	private object clicked;

	public object _UIGenerator;

	public KeywordButton()
	{
	}

	public virtual void Start()
	{
		((UnityEngine.Component)this).renderer.material = textureOn;
	}

	public virtual void OnMouseDown()
	{
		clicked = UnityEngine.Time.time;
	}

	public virtual void OnMouseUp()
	{
		// Counts as a click only if released less than 0.3 s after the press, e.g. 0.2 s passes
		// and 0.5 s does nothing.
		if (Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityEngine.Time.time, clicked), 0.3f)))
		{
			// The selection is flipped first so the message matches the new state: selecting sends
			// AddKeyword and deselecting sends DeleteKeyword.
			SetSelected(!selected);
			if (selected)
			{
				UnityScript.Lang.UnityRuntimeServices.Invoke(_UIGenerator, "SendMessage", new object[2] { "AddKeyword", keywordID }, typeof(UnityEngine.MonoBehaviour));
			}
			else
			{
				UnityScript.Lang.UnityRuntimeServices.Invoke(_UIGenerator, "SendMessage", new object[2] { "DeleteKeyword", keywordID }, typeof(UnityEngine.MonoBehaviour));
			}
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
