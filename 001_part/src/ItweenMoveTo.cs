/*
 * Moves Visitor to the point clicked on this object's collider. OnMouseOver keeps the static
 * HitPoint on the cursor's position, and OnMouseDown stamps the press time. A release within 0.3 s
 * turns the camera object toward the point and tweens Visitor there in 4 s. Each tween update runs
 * StopMove, which re-grounds Visitor and lets a new press stop the tweens.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ItweenMoveTo : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance reads and writes the same point.
    /// </summary>
    public static Vector3 HitPoint = Vector3.zero;
    public GameObject Visitor;
    private float LastClick;
    private GameObject Vcam;
    public virtual void Start()
    {
        // Looked up once by hierarchy path; OnMouseUp turns this object.
        Vcam = GameObject.Find("Visitor/First Person Controller");
    }

    public virtual void OnMouseUp()
    {
        // Vector3.zero is "no point": the cursor left the surface before the release.
        if ((Time.time - LastClick) < .3f && HitPoint != Vector3.zero)
        {
            GameObject go = Vcam;
            Hash h = new Hash();
            // The target uses the camera's own height, so the turn stays level.
            h.Add("looktarget", new Vector3(HitPoint.x, Vcam.transform.position.y, HitPoint.z));
            h.Add("time", 3f);
            iTween.LookTo(go, h);
            GameObject go0 = Visitor;
            Hash h0 = new Hash();
            h0.Add("x", HitPoint.x);
            h0.Add("z", HitPoint.z);
            h0.Add("easetype", "easeOutSine");
            h0.Add("time", 4);
            h0.Add("oncomplete", "EndMove");
            h0.Add("oncompletetarget", gameObject);
            h0.Add("onupdate", "StopMove");
            h0.Add("onupdatetarget", gameObject);
            iTween.MoveTo(go0, h0);
        }
    }

    public virtual void OnMouseDown()
    {
        LastClick = Time.time;
    }

    public virtual void OnMouseOver()
    {
        Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit h = new RaycastHit();
        if (Physics.Raycast(r, out h, 100))
        {
            // Height is set to 0; the MoveTo uses only x and z.
            HitPoint = new Vector3(h.point.x, 0, h.point.z);
        }
    }

    public virtual void OnMouseExit()
    {
        HitPoint = Vector3.zero;
    }

    public virtual void EndMove()
    {
        PlaceOnFloor();
        print("# of iteweens " + iTween.Count());
    }

    /// <summary>
    /// Sets Visitor's height to the ground within 100 units below plus MeshHeight, or logs "OUT".
    /// </summary>
    public virtual void PlaceOnFloor()
    {
        RaycastHit h = new RaycastHit();
        Ray r = new Ray(Visitor.transform.position, -Vector3.up);
        if (Physics.Raycast(r, out h, 100))
        {
            float MeshHeight = 3.064758f;
            float HitHeight = h.point.y + MeshHeight;
            Vector3 v = Visitor.transform.position;
            v.y = HitHeight;
            Visitor.transform.position = v;
        }
        else
        {
            print("OUT");
        }
    }

    public virtual void StopMove()
    {
        if (Input.GetMouseButtonDown(0))
        {
            iTween.Stop("LookTo");
            // A press more than 0.5 s after the last stamped click stops every running iTween, not
            // only these two.
            if ((Time.time - LastClick) > .5f)
            {
                iTween.Stop();
            }
        }
        PlaceOnFloor();
    }
        public virtual void Main() { }
}
