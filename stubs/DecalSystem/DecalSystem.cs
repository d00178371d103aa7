// Stand-in for the Edelweiss decal system (Edelweiss.DecalSystem): projectors take a mesh's triangles cut to their box, written into the DS_Decals mesh.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Edelweiss.DecalSystem
{
    // Holds the decal mesh (of the MeshFilter on its object) and the uv rectangles of its texture.
    public class DS_Decals : MonoBehaviour
    {
        public Rect[] CurrentUvRectangles = { new Rect(0f, 0f, 1f, 1f) };

        // Writes every projector's triangles into the mesh, in this object's local space.
        public void UpdateDecalsMeshes(DecalsMesh decalsMesh)
        {
            MeshFilter filter = GetComponent<MeshFilter>() ?? gameObject.AddComponent<MeshFilter>();
            if (filter.sharedMesh == null) filter.sharedMesh = new Mesh();
            List<Vector3> vertices = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>();
            List<int> triangles = new List<int>();
            foreach (DecalProjector p in decalsMesh.Projectors)
            {
                Rect r = p.UV1RectangleIndex < CurrentUvRectangles.Length ? CurrentUvRectangles[p.UV1RectangleIndex] : new Rect(0f, 0f, 1f, 1f);
                foreach (Vector3 v in p.vertices)
                {
                    triangles.Add(vertices.Count);
                    vertices.Add(transform.InverseTransformPoint(p.Position + p.Rotation * v));
                    uvs.Add(new Vector2(r.x + (v.x / p.Scale.x + 0.5f) * r.width, r.y + (v.z / p.Scale.z + 0.5f) * r.height));
                }
            }
            Mesh mesh = filter.sharedMesh;
            mesh.Clear();
            mesh.vertices = vertices.ToArray();
            mesh.uv = uvs.ToArray();
            mesh.triangles = triangles.ToArray();
        }
    }

    // A box centred on Position, sized Scale, turned by Rotation, projecting along its -up.
    public class DecalProjector
    {
        public Vector3 Position, Scale;
        public Quaternion Rotation;
        public float CullingAngle, MeshOffset;
        public int UV1RectangleIndex, UV2RectangleIndex;
        public readonly List<Vector3> vertices = new List<Vector3>();   // 3 per triangle, projector space

        public DecalProjector(Vector3 position, Quaternion rotation, Vector3 scale, float cullingAngle, float meshOffset, int uvIndex, int uv2Index)
        {
            Position = position; Rotation = rotation; Scale = scale; CullingAngle = cullingAngle;
            MeshOffset = meshOffset; UV1RectangleIndex = uvIndex; UV2RectangleIndex = uv2Index;
        }
    }

    public class DecalsMesh
    {
        public readonly List<DecalProjector> Projectors = new List<DecalProjector>();
        public DecalsMesh(DS_Decals decals) { }

        DecalProjector Active { get { return Projectors[Projectors.Count - 1]; } }   // the last added

        public void AddProjector(DecalProjector p) { Projectors.Add(p); }
        public void RemoveProjector(DecalProjector p) { Projectors.Remove(p); }

        // Takes the mesh's triangles facing the active projector (within its culling angle), cut to its box.
        public void Add(Mesh mesh, Matrix4x4 worldToLocal, Matrix4x4 localToWorld)
        {
            DecalProjector p = Active;
            Quaternion inv = Quaternion.Inverse(p.Rotation);
            Vector3[] v = mesh.vertices;
            int[] tri = mesh.triangles;
            float cos = (float)Math.Cos(p.CullingAngle * Math.PI / 180.0);
            for (int i = 0; i + 2 < tri.Length; i += 3)
            {
                List<Vector3> poly = new List<Vector3>();
                for (int k = 0; k < 3; k++) poly.Add(inv * (localToWorld.MultiplyPoint(v[tri[i + k]]) - p.Position));
                Vector3 n = Vector3.Cross(poly[1] - poly[0], poly[2] - poly[0]);
                if (n.magnitude <= 0f || n.y / n.magnitude < cos) continue;
                poly = Clip(p.Scale, poly);
                for (int k = 1; k + 1 < poly.Count; k++) p.vertices.AddRange(new[] { poly[0], poly[k], poly[k + 1] });
            }
        }

        // Lifts the active projector's triangles by its MeshOffset along its up.
        public void OffsetActiveProjectorVertices()
        {
            List<Vector3> vs = Active.vertices;
            for (int i = 0; i < vs.Count; i++) vs[i] += new Vector3(0f, Active.MeshOffset, 0f);
        }

        static float Axis(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

        // The polygon's part inside the box (Sutherland-Hodgman on its six sides).
        static List<Vector3> Clip(Vector3 size, List<Vector3> poly)
        {
            for (int axis = 0; axis < 3; axis++)
                for (int sign = -1; sign <= 1; sign += 2)
                {
                    List<Vector3> kept = new List<Vector3>();
                    for (int i = 0; i < poly.Count; i++)
                    {
                        Vector3 a = poly[i], b = poly[(i + 1) % poly.Count];
                        float da = sign * Axis(a, axis) - Axis(size, axis) / 2f, db = sign * Axis(b, axis) - Axis(size, axis) / 2f;
                        if (da <= 0f) kept.Add(a);
                        if (da * db < 0f) kept.Add(a + (b - a) * (da / (da - db)));
                    }
                    poly = kept;
                }
            return poly;
        }
    }

    // The cut is made in DecalsMesh.Add already.
    public class DecalsMeshCutter
    {
        public void CutDecalsPlanes(DecalsMesh decalsMesh) { }
    }
}
