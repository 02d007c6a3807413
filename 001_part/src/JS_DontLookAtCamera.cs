/*
 * Holds an editable id and title string, with no behaviour.
 */
using System;
using UnityEngine;

[Serializable]
public class JS_DontLookAtCamera : MonoBehaviour
{
	public string id = "id";

	public string title = "title";
}
