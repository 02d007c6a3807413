/*
 * Shows an averaged frame rate in this object's GUIText. Update adds one rate sample per frame
 * and, every updateInterval seconds, stores their mean in text, which is displayed only while the
 * F key toggle is on. Start disables the component when no GUIText exists.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class FPSCounter : MonoBehaviour
{
    public float updateInterval;

    public GameObject Destination_DEBUGG;

    private float accum;

    private int frames;

    private float timeleft;

    private bool show;

    private string text;

    public FPSCounter()
    {
        updateInterval = 2f;
    }

    public virtual void Start()
    {
        if (!guiText)
        {
            MonoBehaviour.print("FramesPerSecond needs a GUIText component!");
            enabled = false;
        }
        else
        {
            timeleft = updateInterval;
        }
    }

    public virtual void Update()
    {
        if (Input.GetKeyDown("f"))
        {
            show = !show;
            Destination_DEBUGG.active = show;
        }
        timeleft -= Time.deltaTime;
        // Each sample is timeScale/deltaTime. At 60 fps and timeScale 1, a 2-second interval holds
        // 120 samples of 60, so 7200/120 shows "60.00".
        accum += Time.timeScale / Time.deltaTime;
        frames = checked(frames + 1);
        if (!(timeleft > 0))
        {
            text = RuntimeServices.op_Addition(string.Empty, (accum / frames).ToString("f2"));
            timeleft = updateInterval;
            accum = 0;
            frames = 0;
        }
        guiText.text = (!show) ? string.Empty : text;
    }
}
