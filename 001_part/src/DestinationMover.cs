/*
 * Raycasts from the cursor every frame to label what lies under it and point DestinationArrow at
 * it. On a quick click it turns the FirstPersonController toward the point with an iTween LookTo
 * and slides this object there with a MoveTo. The button-down stamps LastClick and the release
 * decides: under 0.3 s starts the walk, and a longer hold stops both tweens. MoveLocked turns off
 * the auto-stop in UpdateOnMoveTo. It is set when a walk starts and cleared by EndLook, 0.1 s
 * later through Invoke or when the LookTo completes. UpdateOnMoveTo and EndMove keep the object on
 * the ground through PlaceOnGround.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class DestinationMover : MonoBehaviour
{
    /// <summary>
    /// Units per second for the MoveTo; defaults to 5.
    /// </summary>
    public float Speed;
    public LayerMask ZoomableLayer;
    public GameObject FirstPersonController;
    public GameObject DestinationArrow;
    public GameObject GUIDestinationDebuger;
    private Vector3 HitPoint;
    /// <summary>
    /// While true, UpdateOnMoveTo skips its forward-distance stop but still re-grounds the object.
    /// </summary>
    private bool MoveLocked;
    private float LastClick;
    public DestinationMover()
    {
        Speed = 5f;
        HitPoint = Vector3.zero;
    }

    /// <summary>
    /// In the editor, draws the main camera's cursor ray in red.
    /// </summary>
    public virtual void OnDrawGizmos()
    {
        Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
        Gizmos.color = Color.red;
        Gizmos.DrawRay(r);
    }

    public virtual void LateUpdate()
    {
        Debug.DrawRay(Camera.main.transform.position, Camera.main.transform.TransformDirection(Vector3.forward * 10), Color.green);
        Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit h = new RaycastHit();
        // When the cursor ray hits nothing within 100 units, the label, the arrow and the button
        // handling are all skipped this frame, so a release there neither starts nor stops a walk.
        if (Physics.Raycast(r, out h, 100))
        {
            string Focus = string.Empty;
            HitPoint = Vector3.zero;
            HitPoint = h.point;
            // Untagged reads as Sonar and Zoomable as Mannequin, and for Closed the second ray
            // decides; other tags give an empty label.
            if (h.collider.tag == "Untagged")
            {
                Focus = "Sonar";
                HitPoint = h.point;
            }
            else
            {
                if (h.collider.tag == "Zoomable")
                {
                    Focus = "Mannequin";
                }
                else
                {
                    if (h.collider.tag == "Closed")
                    {
                        // For Closed surfaces this second ray of 10 units on ZoomableLayer tells
                        // a mannequin from a closed surface; its hit is kept apart, so the move
                        // time below uses the surface's distance.
                        if (Physics.Raycast(r, out RaycastHit zoomable, 10, ZoomableLayer))
                        {
                            Focus = "Mannequin";
                        }
                        else
                        {
                            Focus = "Closed";
                        }
                    }
                }
            }
            GUIDestinationDebuger.guiText.text = Focus;
            // HitPoint is zero only for a hit exactly at the world origin, which hides the arrow.
            if (HitPoint != Vector3.zero)
            {
                DestinationArrow.renderer.enabled = true;
                // Zeroing x and z keeps only the height difference, so the arrow aims at
                // HitPoint's x and z at its own height. For an arrow at (0,1,0) and HitPoint
                // (3,0,4), v0 becomes (0,-1,0) and the target is (3,1,4).
                Vector3 v0 = HitPoint - DestinationArrow.transform.position;
                v0.x = v0.z = 0;
                DestinationArrow.transform.LookAt(HitPoint - v0);
            }
            else
            {
                DestinationArrow.renderer.enabled = false;
            }
            if (Input.GetMouseButtonDown(0))
            {
                iTween.Stop("LookTo");
                LastClick = Time.time;
            }
            if (Input.GetMouseButtonUp(0))
            {
                // The release is timed against the button-down stamp, so holding past 0.3 s, as in
                // a drag, cancels instead of moving.
                if (!((Time.time - LastClick) >= .3f) && HitPoint != Vector3.zero)
                {
                    MoveLocked = true;
                    // Cancels every pending Invoke on this component, so only one 0.1 s EndLook is
                    // queued.
                    CancelInvoke();
                    Invoke("EndLook", .1f);
                    GameObject go = FirstPersonController;
                    Hash h0 = new Hash();
                    h0.Add("looktarget", HitPoint);
                    h0.Add("axis", "y");
                    h0.Add("time", 3f);
                    // EndLook also runs when the 3 s turn finishes, clearing MoveLocked if the
                    // auto-stop set it meanwhile.
                    h0.Add("oncomplete", "EndLook");
                    h0.Add("oncompletetarget", gameObject);
                    iTween.LookTo(go, h0);
                    GameObject go0 = gameObject;
                    Hash h1 = new Hash();
                    h1.Add("x", HitPoint.x);
                    h1.Add("z", HitPoint.z);
                    h1.Add("easetype", "easeOutSine");
                    // Duration grows with distance: 10 units at Speed 5 gives 2 s.
                    h1.Add("time", h.distance / Speed);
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

    /// <summary>
    /// Sets this object's height to the ground within 100 units below plus MeshHeight; with no
    /// ground it stays put and logs "OUT".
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
    /// Turns the auto-stop in UpdateOnMoveTo back on.
    /// </summary>
    public virtual void EndLook()
    {
        MoveLocked = false;
    }

    public virtual void EndMove()
    {
        PlaceOnGround();
        // Logs iTween's count of running tweens when the move ends.
        print("# of iteweens " + iTween.Count());
    }

    public virtual void UpdateOnMoveTo()
    {
        if (!MoveLocked)
        {
            RaycastHit h = new RaycastHit();
            Ray r = new Ray(Camera.main.transform.position, Camera.main.transform.TransformDirection(Vector3.forward));
            // Stays at the world origin if the forward ray hits nothing, so the check then
            // measures to the origin.
            Vector3 Forward = new Vector3();
            if (Physics.Raycast(r, out h, 100))
            {
                Forward = h.point;
            }
            float AutoStopDistance = 2.50f;
            float d = (Forward - Camera.main.transform.position).sqrMagnitude;
            if (!(d >= (AutoStopDistance * AutoStopDistance)))
            {
                // Locks so the check does not repeat after the halt; the next EndLook unlocks.
                MoveLocked = true;
                print("HALT" + Time.time);
                iTween.Stop("MoveTo");
            }
        }
        PlaceOnGround();
    }
        public virtual void Main() { }
}
