using UnityEngine;

public class WaterHandler : MonoBehaviour
{
    private Vector3[] _baseVertices;

    // Use this for initialization
    void Start()
    {
        _baseVertices = GetComponent<MeshFilter>().mesh.vertices;
    }

    // Update is called once per frame
    void Update()
    {
        // Each frame's offsets are applied to the unmoved vertices, so they never build up.
        var mesh = GetComponent<MeshFilter>().mesh;
        var vertices = mesh.vertices;

        for(var i=0; i < vertices.Length; i++)
        {
            var v = _baseVertices[i];
            // Offset is up to ±0.1. Even and odd vertices move in opposite directions to
            // form ripples.
            var multi = (Mathf.Sin(Time.time*2) * 0.2f)/2;
            if (i%2 == 0)
            {
                multi = -1*multi;
            }
            vertices[i] = new Vector3(v.x, v.y + multi, v.z);
        }
        mesh.vertices = vertices;	
        // Bounds are recomputed so culling matches the moved vertices.
        mesh.RecalculateBounds();
    }

}
