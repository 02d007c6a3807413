/*
 * Makes clickable navigation points that walk the Visitor to themselves. The static fields are
 * shared by all waypoints: NextNavigationPoint is the one under the cursor, LastNavigationPoint
 * the last one walked to, and LastClick the press time. A release within 0.3 s shrinks this
 * waypoint, turns the camera object toward it and tweens Visitor to it in 10 s. EndMove restores
 * the scale, and StopMove lets a new press cancel the walk.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Waypoint : MonoBehaviour
{
    public GameObject Visitor;
    public static GameObject LastNavigationPoint;
    public static GameObject NextNavigationPoint;
    public static float LastClick;
    private GameObject Vcam;
    private Vector3 InitialScale;
    public static Vector3 HitPoint;
    public virtual void Start()
    {
        InitialScale = transform.localScale;
        // Each waypoint's Start clears the shared hover marker.
        NextNavigationPoint = null;
        Vcam = GameObject.Find("Visitor/First Person Controller");
    }

    public virtual void OnMouseUp()
    {
        if ((Time.time - LastClick) < .3f)
        {
            transform.localScale = new Vector3(.5f, .5f, .5f);
            GameObject go = Vcam;
            Hash h = new Hash();
            // The camera's own height keeps the turn level.
            h.Add("looktarget", new Vector3(transform.position.x, Vcam.transform.position.y, transform.position.z));
            h.Add("time", 3f);
            iTween.LookTo(go, h);
            GameObject go0 = Visitor;
            Hash h0 = new Hash();
            h0.Add("x", transform.position.x);
            h0.Add("z", transform.position.z);
            h0.Add("easetype", "easeOutSine");
            h0.Add("time", 10);
            h0.Add("oncomplete", "EndMove");
            h0.Add("oncompletetarget", gameObject);
            h0.Add("onupdate", "StopMove");
            h0.Add("onupdatetarget", gameObject);
            iTween.MoveTo(go0, h0);
            // Records the hovered waypoint, normally this one, as the last reached.
            LastNavigationPoint = NextNavigationPoint;
        }
    }

    public virtual void OnMouseDown()
    {
        iTween.Stop("LookTo");
        // A press on the waypoint already reached clears that record without stamping LastClick.
        // The release is then timed against the older press and starts a walk only if that press
        // was under 0.3 s ago.
        if (LastNavigationPoint == NextNavigationPoint)
        {
            LastNavigationPoint = null;
        }
        else
        {
            LastClick = Time.time;
        }
    }

    public virtual void OnDrawGizmos()
    {
        // Draws translucent editor cubes at the object's world scale: one colour for the hovered
        // waypoint, another for the last reached.
        if (NextNavigationPoint == gameObject)
        {
            Gizmos.color = new Color(0.374f, 0.967f, 1f, 0.251f);
            Gizmos.DrawCube(transform.position, new Vector3(transform.lossyScale.x, transform.lossyScale.y, transform.lossyScale.z));
        }
        else
        {
            if (LastNavigationPoint == gameObject)
            {
                Gizmos.color = new Color(0.800f, .967f, .000f, 0.251f);
                Gizmos.DrawCube(transform.position, new Vector3(transform.lossyScale.x, transform.lossyScale.y, transform.lossyScale.z));
            }
        }
    }

    public virtual void OnMouseOver()
    {
        Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit h = new RaycastHit();
        if (Physics.Raycast(r, out h, 100))
        {
            // Static point kept at the camera's height; h.distance prints 0 when the ray misses.
            HitPoint = new Vector3(h.point.x, Vcam.transform.position.y, h.point.z);
        }
        print(h.distance);
    }

    public virtual void OnMouseEnter()
    {
        NextNavigationPoint = gameObject;
    }

    public virtual void OnMouseExit()
    {
        NextNavigationPoint = null;
    }

    public virtual void EndMove()
    {
        print("Visitor displacement done");
        transform.localScale = InitialScale;
    }

    public virtual void StopMove()
    {
        if (Input.GetMouseButtonDown(0))
        {
            transform.localScale = InitialScale;
            iTween.Stop("LookTo");
            // More than 0.5 s after the shared stamp, a new press stops every running iTween.
            if ((Time.time - LastClick) > .5f)
            {
                iTween.Stop();
            }
        }
    }
        public virtual void Main() { }
}
