/*
 * At Start, merges the shared meshes of this object and every child with a MeshFilter into one new
 * mesh on this object's filter, then hides the source objects. Each part gets a matrix into this
 * object's local space. If a MeshCollider exists, it uses the merged mesh too.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class MeshCombinator : MonoBehaviour
{
	public virtual void Start()
	{
		var meshFilters = transform.GetComponentsInChildren(typeof(MeshFilter));
		var combine = new CombineInstance[meshFilters.Length];
		for (var i = 0; i < meshFilters.Length; i++)
		{
			combine[i].mesh = (Mesh)RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(meshFilters[i], "sharedMesh"), typeof(Mesh));
			// Each part is placed relative to this object, whose own transform is applied again when
			// the merged mesh is drawn.
			combine[i].transform = transform.worldToLocalMatrix * meshFilters[i].transform.localToWorldMatrix;
			// This object's own filter is in the list, so this also deactivates it.
			meshFilters[i].gameObject.active = false;
		}
		((MeshFilter)transform.GetComponent(typeof(MeshFilter))).mesh = new Mesh();
		((MeshFilter)transform.GetComponent(typeof(MeshFilter))).mesh.CombineMeshes(combine);
		if (transform.GetComponent(typeof(MeshCollider)))
		{
			((MeshCollider)transform.GetComponent(typeof(MeshCollider))).sharedMesh = ((MeshFilter)transform.GetComponent(typeof(MeshFilter))).mesh;
		}

		// Re-activates this object after the loop above hid it.
		transform.gameObject.active = true;
	}
}
