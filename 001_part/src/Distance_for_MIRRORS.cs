/*
 * Turns a mirror reflection component on and off by camera distance. LateUpdate measures the main
 * camera's distance each frame and calls MirrorActive only when the in-range state differs from
 * MirrorIsActive. MirrorActive then sets "enabled" on the MattMirrorReflection component and
 * records the new state.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class Distance_for_MIRRORS : MonoBehaviour
{
    public float DistanceOfActivity;

    private bool MirrorIsActive;

    public Distance_for_MIRRORS()
    {
        DistanceOfActivity = 20.5f;
    }

    public virtual void OnDrawGizmosSelected()
    {
        if (MirrorIsActive)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(transform.position, DistanceOfActivity);
        }
    }

    public virtual void LateUpdate()
    {
        if (Camera.main)
        {
            float num = Vector3.Distance(Camera.main.transform.position, transform.position);
            // At exactly DistanceOfActivity, an inactive mirror takes the first branch and an
            // active one the second.
            if (!(num > DistanceOfActivity) && !MirrorIsActive)
            {
                MirrorActive(true);
            }
            else if (!(num < DistanceOfActivity) && MirrorIsActive)
            {
                MirrorActive(false);
            }
        }
    }

    public virtual void MirrorActive(bool isActive)
    {
        RuntimeServices.SetProperty(gameObject.GetComponent("MattMirrorReflection"), "enabled", isActive);
        MirrorIsActive = isActive;
    }
}
