/*
 * Fades this object's audio volume to zero over 2 seconds after a 6-second delay using iTween.
 * Disabling the object stops its AudioSource and any iTween on it.
 */
using UnityEngine;
using System.Collections;
using System;
using Boo.Lang;

[Serializable]
public class audioFadeOut : MonoBehaviour
{
	
	public virtual void Start()
	{
		var _thisGameObject = gameObject;
		var fadeArgs = new Hash();
		fadeArgs.Add("volume",0);
		fadeArgs.Add("delay",6);
		fadeArgs.Add("time",2);
		fadeArgs.Add("easetype","easeOutSine");
		iTween.AudioTo(_thisGameObject,(Hashtable)(fadeArgs));
	}
	
	public virtual void OnDisable()
	{
		KillSound();
	}
		
	public virtual void KillSound()
	{
		GetComponent<AudioSource>().Stop();
		iTween.Stop(gameObject);
	}
}
