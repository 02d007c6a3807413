/*
 * Streams a movie from a URL into the attached GUI texture, then centres, sizes and plays it once
 * it is ready.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
[RequireComponent(typeof(GUITexture))]
public class GUI_movie : MonoBehaviour
{
    public string url = "http://www.unity3d.com/webplayers/Movie/sample.ogg";
    public bool Loop;
    public float PseudoScale = 2.0f;
    public IEnumerator Start()
    {
        WWW www = new WWW(url);
        var movieTexture = www.movie;
        // Checks once per frame until the movie can play.
        while (!movieTexture.isReadyToPlay)
            yield return null;
        guiTexture.texture = (Texture)movieTexture;
        // Zero scale lets the pixel inset alone set the on-screen size.
        transform.localScale = new Vector3(0, 0, 0);
        transform.position = new Vector3(0.5f, 0.5f, 0);
        movieTexture.loop = Loop;
        Rect inset = guiTexture.pixelInset;
        // With the default of 2 and an 800-pixel-wide screen, the inset spans -400 to 400, filling
        // the width.
        inset.xMin = (float)(0 - Screen.width) / PseudoScale;
        inset.xMax = Screen.width / PseudoScale;
        inset.yMin = (float)(0 - Screen.height) / PseudoScale;
        inset.yMax = Screen.height / PseudoScale;
        guiTexture.pixelInset = inset;
        movieTexture.Play();
        print(movieTexture.duration);
    }
}
