/*
 * Hides the cursor and clears the asset bundle cache, always in the Editor and otherwise only when
 * the ClearCache preference is 1, then resets that preference to 0. Finally it keeps this object
 * alive across scene loads.
 */
using System;
using UnityEngine;

[Serializable]
public class DontDestroyOnLoad : MonoBehaviour
{
    public DontDestroyOnLoad() {}

    public virtual void Awake()
    {
        Screen.showCursor = false;
        int num;
        if (Application.isEditor)
        {
            num = 1;
            MonoBehaviour.print("CACHE WILL BE CLEARED !!!!!!!");
        }
        else
        {
            num = PlayerPrefs.GetInt("ClearCache", 0);
        }
        if (num == 1)
        {
            Caching.CleanCache();
            PlayerPrefs.SetInt("ClearCache", 0);
        }
        UnityEngine.Object.DontDestroyOnLoad(transform.gameObject);
    }
}
