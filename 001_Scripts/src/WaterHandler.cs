using UnityEngine;

public class WaterHandler : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
	
    }

    // Update is called once per frame
    void Update()
    {
        // The mesh is changed in place on every frame, so offsets build up over time rather than
        // resetting.
        var theMesh = GetComponent<MeshFilter>().mesh;
        var nVertices = theMesh.vertices;

        for(var i=0; i < nVertices.Length; i++)
        {
            var v = nVertices[i];
            // Offset is up to ±0.1 per frame. Even and odd vertices move in opposite directions to
            // form ripples.
            var multi = (Mathf.Sin(Time.time*2) * 0.2f)/2;
            if (i%2 == 0)
            {
                multi = -1*multi;
            }
            var newVer = new Vector3(v.x, v.y + multi, v.z);
            nVertices[i] = newVer;
        }
        theMesh.vertices = nVertices;	
        // Bounds are recomputed so culling matches the moved vertices.
        theMesh.RecalculateBounds();
    }

}
