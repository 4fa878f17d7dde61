// Stand-in for Unity's meshes (Mesh, CombineInstance, BoneWeight, Matrix4x4; Unity engine, not
// available here): a Mesh keeps real vertex, uv, triangle and skinning arrays; CombineMeshes
// concatenates meshes (optionally through each instance's matrix); bounds and normals are computed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33;

        public static Matrix4x4 identity { get { Matrix4x4 m = new Matrix4x4(); m.m00 = m.m11 = m.m22 = m.m33 = 1f; return m; } }

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Vector3 x = q * new Vector3(s.x, 0f, 0f), y = q * new Vector3(0f, s.y, 0f), z = q * new Vector3(0f, 0f, s.z);
            Matrix4x4 m = identity;
            m.m00 = x.x; m.m10 = x.y; m.m20 = x.z;
            m.m01 = y.x; m.m11 = y.y; m.m21 = y.z;
            m.m02 = z.x; m.m12 = z.y; m.m22 = z.z;
            m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z;
            return m;
        }

        public Vector3 MultiplyPoint3x4(Vector3 p) { return MultiplyVector(p) + new Vector3(m03, m13, m23); }
        public Vector3 MultiplyVector(Vector3 v)
        {
            return new Vector3(m00 * v.x + m01 * v.y + m02 * v.z, m10 * v.x + m11 * v.y + m12 * v.z, m20 * v.x + m21 * v.y + m22 * v.z);
        }
    }

    public struct BoneWeight
    {
        public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
        public float weight0, weight1, weight2, weight3;
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }

    public sealed class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0], _normals = new Vector3[0];
        Vector2[] _uv = new Vector2[0];
        BoneWeight[] _boneWeights = new BoneWeight[0];
        Matrix4x4[] _bindposes = new Matrix4x4[0];
        List<int[]> _subMeshes = new List<int[]> { new int[0] };

        // the getters hand out copies, as Unity does
        public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = (Vector3[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])_normals.Clone(); } set { _normals = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { _uv = (Vector2[])value.Clone(); } }
        public BoneWeight[] boneWeights { get { return (BoneWeight[])_boneWeights.Clone(); } set { _boneWeights = (BoneWeight[])value.Clone(); } }
        public Matrix4x4[] bindposes { get { return (Matrix4x4[])_bindposes.Clone(); } set { _bindposes = (Matrix4x4[])value.Clone(); } }
        public int vertexCount { get { return _vertices.Length; } }
        public Bounds bounds;

        public int subMeshCount
        {
            get { return _subMeshes.Count; }
            set { while (_subMeshes.Count < value) _subMeshes.Add(new int[0]); if (value >= 1 && _subMeshes.Count > value) _subMeshes.RemoveRange(value, _subMeshes.Count - value); }
        }
        public int[] triangles
        {
            get { List<int> all = new List<int>(); foreach (int[] t in _subMeshes) all.AddRange(t); return all.ToArray(); }
            // Indices are stored without being checked against vertexCount, whereas Unity rejects
            // out-of-range indices and logs an error.
            set { _subMeshes = new List<int[]> { (int[])value.Clone() }; }
        }
        public int[] GetTriangles(int submesh) { return (int[])_subMeshes[submesh].Clone(); }
        /// <summary>
        /// A submesh index out of range throws here from the list, and the indices themselves are
        /// not checked against vertexCount; Unity logs an error in both cases and leaves the mesh
        /// as it was.
        /// </summary>
        public void SetTriangles(int[] triangles, int submesh) { _subMeshes[submesh] = (int[])triangles.Clone(); }

        public void Clear()
        {
            _vertices = new Vector3[0]; _normals = new Vector3[0]; _uv = new Vector2[0];
            _boneWeights = new BoneWeight[0]; _subMeshes = new List<int[]> { new int[0] };
        }

        // the merged mesh holds every vertex of each instance's mesh and the triangles of its
        // subMeshIndex; skinning data follows, with bone indices moved past the earlier bindposes
        public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { CombineMeshes(combine, mergeSubMeshes, true); }
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            List<Vector3> v = new List<Vector3>(), nr = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>();
            List<BoneWeight> bw = new List<BoneWeight>();
            List<Matrix4x4> bp = new List<Matrix4x4>();
            List<int[]> subs = new List<int[]>();
            List<int> merged = new List<int>();
            bool hasNormals = false, hasSkin = false;
            foreach (CombineInstance ci in combine)
                if (ci.mesh != null) { hasNormals |= ci.mesh._normals.Length > 0; hasSkin |= ci.mesh._boneWeights.Length > 0; }
            foreach (CombineInstance ci in combine)
            {
                Mesh m = ci.mesh;
                if (m == null) continue;
                int baseVertex = v.Count, baseBone = bp.Count;
                for (int i = 0; i < m._vertices.Length; i++)
                {
                    v.Add(useMatrices ? ci.transform.MultiplyPoint3x4(m._vertices[i]) : m._vertices[i]);
                    Vector3 n = i < m._normals.Length ? m._normals[i] : Vector3.zero;
                    if (hasNormals) nr.Add(useMatrices ? ci.transform.MultiplyVector(n).normalized : n);
                    uvs.Add(i < m._uv.Length ? m._uv[i] : Vector2.zero);
                    if (!hasSkin) continue;
                    BoneWeight w = i < m._boneWeights.Length ? m._boneWeights[i] : new BoneWeight();
                    w.boneIndex0 += baseBone; w.boneIndex1 += baseBone; w.boneIndex2 += baseBone; w.boneIndex3 += baseBone;
                    bw.Add(w);
                }
                bp.AddRange(m._bindposes);
                int[] tris = m._subMeshes[ci.subMeshIndex];
                int[] moved = new int[tris.Length];
                for (int i = 0; i < tris.Length; i++) moved[i] = tris[i] + baseVertex;
                if (mergeSubMeshes) merged.AddRange(moved); else subs.Add(moved);
            }
            _vertices = v.ToArray(); _normals = nr.ToArray(); _uv = uvs.ToArray();
            _boneWeights = bw.ToArray(); _bindposes = bp.ToArray();
            _subMeshes = mergeSubMeshes || subs.Count == 0 ? new List<int[]> { merged.ToArray() } : subs;
            RecalculateBounds();
        }

        public void RecalculateBounds()
        {
            Vector3 lo = _vertices.Length > 0 ? _vertices[0] : Vector3.zero, hi = lo;
            foreach (Vector3 p in _vertices)
            {
                lo = new Vector3(Math.Min(lo.x, p.x), Math.Min(lo.y, p.y), Math.Min(lo.z, p.z));
                hi = new Vector3(Math.Max(hi.x, p.x), Math.Max(hi.y, p.y), Math.Max(hi.z, p.z));
            }
            bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
        }

        // each vertex gets the normalised sum of its faces' area-weighted normals
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[_vertices.Length];
            foreach (int[] t in _subMeshes)
                for (int i = 0; i + 2 < t.Length; i += 3)
                {
                    Vector3 f = Vector3.Cross(_vertices[t[i + 1]] - _vertices[t[i]], _vertices[t[i + 2]] - _vertices[t[i]]);
                    n[t[i]] += f; n[t[i + 1]] += f; n[t[i + 2]] += f;
                }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            _normals = n;
        }
    }
}
