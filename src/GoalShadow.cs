/*
 * Stretches a goal's shadow mesh to a goal width. Vertices 4 and 5 move to length along y and 6
 * and 7 to length + 0.73, where length = width*sizeFactor - sizeDiff, for example 2*2 - 2.45 =
 * 1.55 at width 2.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoalShadow : MonoBehaviour
{
    public float sizeFactor = 2f;
    public float sizeDiff = 2.45f;

    private float length;

    private List<int> nearEndVertices = new List<int>() { 4, 5 };
    private List<int> farEndVertices = new List<int>() { 6, 7 };

    public void ChangeSize(float newLength)
    {
        length = (newLength * sizeFactor) - sizeDiff;
        // MeshFilter.mesh returns this object's own mesh, and vertices returns a copy that must be
        // assigned back for the change to show.
        Mesh mesh = gameObject.GetComponent<MeshFilter>().mesh;
        Vector3[] vertices = mesh.vertices;

        for (int i = 0; i < vertices.Length; i++)
        {
            if (nearEndVertices.IndexOf(i) >= 0)
            {
                vertices[i].y = length;
            }
            if (farEndVertices.IndexOf(i) >= 0)
            {
                vertices[i].y = length + 0.73f;
            }
        }

        mesh.vertices = vertices;
    }
}
