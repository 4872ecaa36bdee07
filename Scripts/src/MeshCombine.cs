/*
 * When the object wakes, merges the meshes of this object and its children into one new mesh. That
 * mesh is used both for drawing and as this object's MeshCollider shape. Every child is then
 * deactivated, leaving the merged copy to be drawn.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshCombine : MonoBehaviour
{
    
    void Awake()
    {
        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
        var combine = new List<CombineInstance>();
        
        for (int i = 0; i < meshFilters.Length; i++)
        {
            var combineInstance = new CombineInstance
            {
                mesh = meshFilters[i].sharedMesh, 
                transform = transform.worldToLocalMatrix * meshFilters[i].transform.localToWorldMatrix
            };

            // Filters with no mesh assigned are skipped, since a CombineInstance needs a mesh.
            if (combineInstance.mesh != null)
            {
                combine.Add(combineInstance);
            }
        }       

        // Requires a MeshFilter and a MeshCollider on this object. The collider is given the same
        // merged mesh.
        transform.GetComponent<MeshFilter>().mesh = new Mesh();
        transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine.ToArray());
        transform.GetComponent<MeshCollider>().sharedMesh = transform.GetComponent<MeshFilter>().sharedMesh;

        // Disable all children meshes, for efficient frustrum culling.
        for (int i = 0; i < transform.childCount; i++)
        {            
            GameObject child = transform.GetChild(i).gameObject;

            if (child != null)
                child.SetActive(false);
        }        
        transform.gameObject.SetActive(true);

        combine = null;
    }
}
