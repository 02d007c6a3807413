/*
 * Starts the movie texture on this renderer's material and lets the space key toggle pause and
 * play once the movie is ready. The field is typed object, so each call and property read is
 * resolved at run time by name.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class MoviePlayer : MonoBehaviour
{
    private object movie_texture;
    public virtual void Start()
    {
        // Null when the main texture is not a MovieTexture.
        movie_texture = renderer.material.mainTexture as MovieTexture;
        UnityRuntimeServices.Invoke(movie_texture, "Play", new object[0], typeof(MonoBehaviour));
    }

    public virtual void Update()
    {
        if ((Input.GetKeyDown("space") && RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(movie_texture, "isReadyToPlay"))))
        {
            if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(movie_texture, "isPlaying")))
            {
                UnityRuntimeServices.Invoke(movie_texture, "Pause", new object[0], typeof(MonoBehaviour));
            }
            else
            {
                UnityRuntimeServices.Invoke(movie_texture, "Play", new object[0], typeof(MonoBehaviour));
            }
        }
    }

    public virtual void Main()
    {
    }

}
