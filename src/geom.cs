/*
 * Builds a quad that fills the screen at Awake, in edit mode too, with its corners one unit in
 * front of the main camera and UVs running 0 to 1.
 */
using UnityEngine;

[ExecuteInEditMode]
public class geom : MonoBehaviour
{
    public void Awake()
    {
        // generate a quad filling the entire screenspace

        Mesh mesh = GetComponent<MeshFilter>().sharedMesh;
        // With no shared mesh, a new one is made and is assigned back at the end.
        if (mesh == null)
        {
            mesh = new Mesh();
        }

        mesh.Clear();
        mesh.vertices = new Vector3[]
        {
            Camera.main.ViewportToWorldPoint(new Vector3(0,0,1)),
            Camera.main.ViewportToWorldPoint(new Vector3(0,1,1)),
            Camera.main.ViewportToWorldPoint(new Vector3(1,0,1)) ,
            Camera.main.ViewportToWorldPoint(new Vector3(1,1,1)) ,
        };

        mesh.uv = new Vector2[] {
            new Vector2(0,0),
            new Vector2(0,1),
            new Vector2(1,0),
            new Vector2(1,1),
        };


        // Triangles 0-1-2 and 2-1-3 share the edge between vertices 1 and 2.
        mesh.triangles = new int[] { 0,1,2,2,1,3};

        GetComponent<MeshFilter>().sharedMesh = mesh;
    }
}
