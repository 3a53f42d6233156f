/*
 * Draws a path of points as a flat ribbon on the XZ plane, with an arrowhead quad at its last
 * point. AddVec, RemoveVec, UpdateFirstVec and Clear edit the point list and rebuild both meshes
 * through UpdateLine. UpdateLine turns each neighbouring pair of points into a mitered quad via
 * MakeQuad, and turns the final pair into a head quad via MakeArrow. Update submits both meshes at
 * the world origin every frame, so the vertices hold world positions.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathMeshDrawer : MonoBehaviour
{
    public List<Vector3> listVec;

    public Mesh mesh;

    public Material mat;

    public Mesh meshHead;

    public Material matHead;

    public Color lineColor;

    public float k;

    /// <summary>
    /// Full ribbon width. Start resets it to 0.4, and the head quad is twice as wide.
    /// </summary>
    public float lineSize;

    private GameObject _container;

    private void Start()
    {
        lineSize = 0.4f;
        listVec = new List<Vector3>();
        mesh = new Mesh();
        meshHead = new Mesh();
        mat.color = lineColor;
        matHead.color = lineColor;
    }

    private void Update()
    {
        // Graphics.DrawMesh draws for the current frame only, so both meshes are resubmitted on
        // every Update.
        mat.color = lineColor;
        matHead.color = lineColor;
        Graphics.DrawMesh(mesh, Vector3.zero, Quaternion.identity, mat, 0);
        Graphics.DrawMesh(meshHead, Vector3.zero, Quaternion.identity, matHead, 0);
    }

    /// <summary>
    /// Corners 0 and 2 lie on the +perp side of segment s→e, and corners 1 and 3 on the other. The
    /// previous point ls and the next point ne shape the joints.
    /// </summary>
    private Vector3[] MakeQuad(Vector3 ls, Vector3 s, Vector3 e, Vector3 ne, float w)
    {
        w /= 2;
        Vector3[] quad = new Vector3[4];

        Vector3 up = Vector3.up;
        // Cross(up, d) equals (d.z, 0, -d.x), so the offset is always horizontal.
        Vector3 perp = Vector3.Cross(up, e - s);
        perp.Normalize();

        quad[0] = s + perp * w;
        quad[1] = s + perp * -w;
        quad[2] = e + perp * w;
        quad[3] = e + perp * -w;

        if (ls != perp)
        {
            Vector3 v0 = s - ls;
            Vector3 v1 = e - s;
            v0.Normalize();
            v1.Normalize();

            // m bisects the incoming and outgoing directions. For the first segment ls equals s,
            // so v0 normalizes to zero, miter equals perp and miterScale equals w, which leaves
            // the corners unchanged.
            Vector3 m = v1 + v0;
            m.Normalize();

            Vector3 miter = new Vector3(m.z, 0, -m.x); // Miter point.

            // Extend to miter, but only if it makes sense
            float miterScale = w / Vector3.Dot(miter, perp);
            // Dividing by the cosine of half the turn keeps each edge w from the centre line. A
            // cosine above 0.5 (a turn under 120 degrees) is required, so sharper turns keep the
            // plain corners instead of a long spike.
            if (miterScale < w * 2)
            {
                quad[0] = s + miter * miterScale; // New point.
                quad[1] = s + -miter * miterScale; // New Point.
            }
        }

        if (ne != e)
        {
            Vector3 v0 = e - s; //// a-b
            Vector3 v1 = ne - e; //// b-c
            v0.Normalize();
            v1.Normalize();

            Vector3 m = v1 + v0;
            m.Normalize();

            Vector3 miter = new Vector3(m.z, 0, -m.x); // Miter point.

            // Extend to miter, but only if it makes sense
            float miterScale = w / Vector3.Dot(miter, perp);
            // The next segment computes the same bisector and scale at this point, so neighbouring
            // quads meet without a gap.
            if (miterScale < w * 2)
            {
                quad[2] = e + miter * miterScale; // New point.
                quad[3] = e + -miter * miterScale; // New Point.
            }
        }
        else
        {
            // On the last segment the end is pulled back by 4w, which is twice lineSize, so the
            // ribbon stops where the head begins. With lineSize 0.4 this is 0.8 units.
            Vector3 newDir = (e - s).normalized;
            quad[2] -= newDir * w * 4;
            quad[3] -= newDir * w * 4;
        }

        return quad;
    }

    /// <summary>
    /// Called with the full lineSize, so it spans 2w back from e and 2w across, matching the trim
    /// in MakeQuad.
    /// </summary>
    private Vector3[] MakeArrow(Vector3 s, Vector3 e, float w)
    {
        Vector3[] quad = new Vector3[4];
        Vector3 newDir = (e - s).normalized;
        Vector3 e1 = e - newDir * w * 2;

        Vector3 up = Vector3.up;
        Vector3 perp = Vector3.Cross(up, e - s);
        perp.Normalize();

        quad[0] = e1 + perp * w;
        quad[1] = e1 + perp * -w;
        quad[2] = e + perp * w;
        quad[3] = e + perp * -w;

        return quad;
    }

    private void UpdateLine()
    {
        // Cleared first, so that with fewer than two points nothing stale is drawn.
        mesh.Clear();
        meshHead.Clear();

        if (listVec.Count > 1)
        {
            Vector3[] vertices = new Vector3[(listVec.Count - 1) * 4];
            Vector2[] uvs = new Vector2[(listVec.Count - 1) * 4];
            int[] triangles = new int[(listVec.Count - 1) * 6];
            Vector3[] normals = new Vector3[(listVec.Count - 1) * 4];

            for (int i = 0; i < listVec.Count - 1; ++i)
            {
                var vs = listVec[i];
                var ve = listVec[i + 1];

                var vls = Vector3.zero;
                var vne = Vector3.zero;
                // The path's ends pass their own point as the missing neighbour. This leaves the
                // start square and trims the end for the head.
                if (i - 1 >= 0)
                {
                    vls = listVec[i - 1];
                }
                else
                {
                    vls = listVec[i];
                }
                if (i + 2 < listVec.Count)
                {
                    vne = listVec[i + 2];
                }
                else
                {
                    vne = listVec[i + 1];
                }

                Vector3[] quad = MakeQuad(vls, vs, ve, vne, lineSize);

                // Each segment owns four vertices and six indices, and segments share no vertices.
                int v = i * 4;
                int t = i * 6;

                vertices[v + 0] = quad[0]; vertices[v + 1] = quad[1]; vertices[v + 2] = quad[2]; vertices[v + 3] = quad[3]; //// keeps all vertices together
                uvs[v + 0] = new Vector2(1, 0); uvs[v + 1] = new Vector2(0, 0); uvs[v + 2] = new Vector2(1, 1); uvs[v + 3] = new Vector2(0, 1); //// Sets all the uvs for each vertex
                triangles[t + 0] = v; triangles[t + 1] = v + 1; triangles[t + 2] = v + 2; //// Triangle 0
                triangles[t + 3] = v + 1; triangles[t + 4] = v + 3; triangles[t + 5] = v + 2; //// Triangle 1
                normals[v + 0] = Vector3.up; normals[v + 1] = Vector3.up; normals[v + 2] = Vector3.up; normals[v + 3] = Vector3.up;
            }

            // Vertices are set before triangles, because Unity rejects indices beyond the current
            // vertex count, which is zero after Clear.
            mesh.vertices = vertices;
            mesh.uv = uvs;
            mesh.normals = normals;
            mesh.triangles = triangles;
            mesh.RecalculateBounds();

            Vector3[] verticesHead = new Vector3[4];
            Vector2[] uvsHead = new Vector2[4];
            int[] trianglesHead = new int[6];
            Vector3[] normalsHead = new Vector3[4];

            var vsh = listVec[listVec.Count - 2];
            var veh = listVec[listVec.Count - 1];

            Vector3[] quadHead = MakeArrow(vsh, veh, lineSize);

            verticesHead[0] = quadHead[0];
            verticesHead[1] = quadHead[1];
            verticesHead[2] = quadHead[2];
            verticesHead[3] = quadHead[3]; //// keeps all vertices together
            uvsHead[0] = new Vector2(1, 0); uvsHead[1] = new Vector2(0, 0); uvsHead[2] = new Vector2(1, 1); uvsHead[3] = new Vector2(0, 1); //// Sets all the uvs for each vertex
            trianglesHead[0] = 0; trianglesHead[1] = 1; trianglesHead[2] = 2; //// Triangle 0
            trianglesHead[3] = 1; trianglesHead[4] = 3; trianglesHead[5] = 2; //// Triangle 1
            normalsHead[0] = Vector3.up; normalsHead[1] = Vector3.up; normalsHead[2] = Vector3.up; normalsHead[3] = Vector3.up;

            meshHead.vertices = verticesHead;
            meshHead.uv = uvsHead;
            meshHead.normals = normalsHead;
            meshHead.triangles = trianglesHead;
            meshHead.RecalculateBounds();
        }
    }

    public void AddVec(Vector3 vec)
    {
        listVec.Add(vec);
        UpdateLine();
    }

    /// <summary>
    /// Rebuilds the meshes even when no point matched.
    /// </summary>
    public bool RemoveVec(Vector3 vec)
    {
        bool isRemoved = listVec.Remove(vec);
        UpdateLine();
        return isRemoved;
    }

    /// <summary>
    /// Once the start comes within 0.1 of the second point, it is dropped. If only one point
    /// remains, the path is cleared. For example, [A, B] with the new start 0.05 from B becomes
    /// [B], then becomes empty.
    /// </summary>
    public void UpdateFirstVec(Vector3 vec)
    {
        if (listVec.Count > 0)
        {
            listVec[0] = vec;
            if (listVec.Count > 1 && Vector3.Distance(vec, listVec[1]) < 0.1f)
            {
                listVec.RemoveAt(0);
                if (listVec.Count == 1)
                {
                    listVec.Clear();
                }
            }
            UpdateLine();
        }
    }

    public void Clear()
    {
        listVec.Clear();
        UpdateLine();
    }
}
