using System;

/// <summary>
/// The keyword page arrows: operation is -1 for the previous page and 1 for the next.
/// </summary>
[System.Serializable]
public class KeywordPageButton : UnityEngine.MonoBehaviour
{
	public int operation = 1;

	private object clicked;

	public object _UIGenerator;

	public virtual void OnMouseDown()
	{
		clicked = UnityEngine.Time.time;
	}

	public virtual void OnMouseUp()
	{
		// A press counts as a click only when it is released within 0.3 seconds of the press, and
		// only on an arrow UIGenerator shows.
		if (((UnityEngine.Component)this).renderer.enabled && Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityEngine.Time.time, clicked), 0.3f)))
		{
			UnityScript.Lang.UnityRuntimeServices.Invoke(_UIGenerator, "SendMessage", new object[2] { "DisplayKeywordPage", operation }, typeof(UnityEngine.MonoBehaviour));
		}
	}
}
