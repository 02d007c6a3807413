/*
 * Turns a held left mouse button into a walk. The cursor ray's hit picks a target point and a
 * focus label. The FirstPersonController then turns toward that point with an iTween LookTo, and
 * this object slides there with a MoveTo. The MoveTo calls UpdateOnMoveTo on every update and
 * EndMove at the end, and both keep the object on the ground through PlaceOnGround. UpdateOnMoveTo
 * also halts the MoveTo when the camera faces a surface closer than 2.5 units, while HitPoint and
 * LastClick carry the target and press time between frames.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ClickMoveController : MonoBehaviour
{
    /// <summary>
    /// Units per second for the walk; the MoveTo time is the hit distance divided by this.
    /// </summary>
    public float MetersBySeconds;
    public LayerMask ZoomableLayer;
    public GameObject FirstPersonController;
    public GameObject GUIDestinationDebuger;
    /// <summary>
    /// Target of the last clicked raycast; only its x and z are tweened.
    /// </summary>
    private Vector3 HitPoint;
    private float LastClick;
    public ClickMoveController()
    {
        MetersBySeconds = .5f;
        HitPoint = Vector3.zero;
    }

    public virtual void LateUpdate()
    {
        // MouseInputRay is aimed at the cursor only while the button is held, and Clicked guards
        // everything done with the hit below.
        bool Clicked = false;
        Ray MouseInputRay = new Ray();
        if (Input.GetMouseButton(0))
        {
            Clicked = true;
            MouseInputRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            // A held button cancels any turn in progress, so the LookTo started below is the only
            // one running.
            iTween.Stop("LookTo");
            LastClick = Time.time;
        }
        RaycastHit h = new RaycastHit();
        // Hits farther than 100 units are ignored, and nothing changes this frame.
        if (Physics.Raycast(MouseInputRay, out h, 100))
        {
            if (Clicked)
            {
                string Focus = string.Empty;
                HitPoint = h.point;
                // The tag picks the label: Untagged is SONAR, Zoomable is MANNEQUIN, and for
                // Closed the second ray decides; any other tag leaves the label empty.
                if (h.collider.tag == "Untagged")
                {
                    Focus = "SONAR";
                    HitPoint = h.point;
                }
                else
                {
                    if (h.collider.tag == "Zoomable")
                    {
                        Focus = "MANNEQUIN";
                    }
                    else
                    {
                        if (h.collider.tag == "Closed")
                        {
                            // For Closed surfaces, a second ray of 10 units on ZoomableLayer tells
                            // a reachable mannequin from a dead end; its hit is kept apart, so the
                            // move time below uses the surface's distance.
                            if (Physics.Raycast(MouseInputRay, out RaycastHit zoomable, 10, ZoomableLayer))
                            {
                                Focus = "MANNEQUIN";
                            }
                            else
                            {
                                Focus = "DEAD END";
                            }
                        }
                    }
                }
                // The count is taken before this frame's new tweens are added.
                GUIDestinationDebuger.guiText.text = iTween.Count() + " ACTIVE TWEEN(S) ----- FOCUS : " + Focus;
                if (Clicked)
                {
                    // A press under 0.3 s old starts the walk; an older one stops both tweens.
                    if (!((Time.time - LastClick) >= .3f))
                    {
                        GameObject go = FirstPersonController;
                        Hash h0 = new Hash();
                        h0.Add("looktarget", HitPoint);
                        h0.Add("axis", "y");
                        // Axis "y" limits the turn to yaw, over a fixed 3 s.
                        h0.Add("time", 3f);
                        iTween.LookTo(go, h0);
                        GameObject go0 = gameObject;
                        Hash h1 = new Hash();
                        h1.Add("x", HitPoint.x);
                        h1.Add("z", HitPoint.z);
                        h1.Add("easetype", "easeOutSine");
                        // Example: a hit 4 units away at the default 0.5 gives an 8 s move.
                        h1.Add("time", h.distance / MetersBySeconds);
                        // Callbacks are sent by method name to this gameObject, so these strings
                        // must match EndMove and UpdateOnMoveTo below.
                        h1.Add("oncomplete", "EndMove");
                        h1.Add("oncompletetarget", gameObject);
                        h1.Add("onupdate", "UpdateOnMoveTo");
                        h1.Add("onupdatetarget", gameObject);
                        iTween.MoveTo(go0, h1);
                    }
                    else
                    {
                        iTween.Stop("LookTo");
                        iTween.Stop("MoveTo");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Casts 100 units straight down and sets the object's height to the ground hit plus
    /// MeshHeight, so ground at y 1 gives y 4.064758. With no ground below, the position is kept
    /// and "OUT" is logged.
    /// </summary>
    public virtual void PlaceOnGround()
    {
        RaycastHit h = new RaycastHit();
        Ray r = new Ray(gameObject.transform.position, -Vector3.up);
        if (Physics.Raycast(r, out h, 100))
        {
            float MeshHeight = 3.064758f;
            float HitHeight = h.point.y + MeshHeight;
            Vector3 v = gameObject.transform.position;
            v.y = HitHeight;
            gameObject.transform.position = v;
        }
        else
        {
            print("OUT");
        }
    }

    /// <summary>
    /// Stops the LookTo and MoveTo tweens by type name and needs no instance, so other code can
    /// call it.
    /// </summary>
    public static void StopTweens()
    {
        iTween.Stop("LookTo");
        iTween.Stop("MoveTo");
    }

    public virtual void EndMove()
    {
        PlaceOnGround();
    }

    /// <summary>
    /// Runs on each MoveTo update and casts 100 units along the camera's forward axis.
    /// </summary>
    public virtual void UpdateOnMoveTo()
    {
        RaycastHit h = new RaycastHit();
        Ray r = new Ray(Camera.main.transform.position, Camera.main.transform.TransformDirection(Vector3.forward));
        // Stays at the world origin when the ray hits nothing, so the distance is then measured to
        // the origin.
        Vector3 Forward = new Vector3();
        if (Physics.Raycast(r, out h, 100))
        {
            Forward = h.point;
        }
        float AutoStopDistance = 2.50f;
        // Squared lengths avoid the root: 2.5 squared is 6.25, so a surface 2 units ahead (4)
        // stops the move.
        float d = (Forward - Camera.main.transform.position).sqrMagnitude;
        if (!(d >= (AutoStopDistance * AutoStopDistance)))
        {
            iTween.Stop("MoveTo");
        }
        PlaceOnGround();
    }
        public virtual void Main() { }
}
