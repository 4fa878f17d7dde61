// Stand-in for Unity's colliders (UnityEngine.Collider, BoxCollider, SphereCollider; Unity engine, not
// available here): box and sphere shapes in world space through their Transform (position, rotation,
// lossy scale), world bounds, ray tests and the overlap tests the physics step uses.
using System;

namespace UnityEngine
{
    // A collider with no shape of its own (e.g. a placeholder) touches nothing.
    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        // Hits the surface from outside only, as Unity's ray tests do.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float dist;
            Vector3 normal;
            if (!RayTest(ray, out dist, out normal) || dist > maxDistance) return false;
            hitInfo.point = ray.GetPoint(dist);
            hitInfo.normal = normal;
            hitInfo.distance = dist;
            hitInfo.collider = this;
            return true;
        }

        internal virtual bool RayTest(Ray ray, out float dist, out Vector3 normal) { dist = 0f; normal = Vector3.zero; return false; }
        // half of the smallest size: how far the body may move in one sub-step without passing through
        internal virtual float MinHalfSize { get { return float.PositiveInfinity; } }

        // Overlap of a (the moving body's) and b: normal points from b toward a, depth > 0 when they
        // overlap, point lies on b's surface.
        internal static bool Contact(Collider a, Collider b, out Vector3 normal, out float depth, out Vector3 point)
        {
            SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
            if (sa != null) return SphereContact(sa.WorldCenter, sa.WorldRadius, b, out normal, out depth, out point);
            if (sb != null)
            {
                bool hit = SphereContact(sb.WorldCenter, sb.WorldRadius, a, out normal, out depth, out point);
                point += normal * depth;
                normal = -normal;
                return hit;
            }
            normal = point = Vector3.zero;
            depth = float.NegativeInfinity;
            if (!(a is BoxCollider && b is BoxCollider)) return false;
            // two boxes: their world bounds, pushed apart along the axis of least overlap
            Bounds ba = a.bounds, bb = b.bounds;
            // Rotation plays no part here: a turned box collides as its larger axis-aligned
            // bounds, so two turned boxes can be reported touching while their faces are still
            // apart, unlike Unity, whose physics collides the oriented boxes themselves.
            for (int i = 0; i < 3; i++)
            {
                float o1 = Axis(ba.max, i) - Axis(bb.min, i), o2 = Axis(bb.max, i) - Axis(ba.min, i);
                float o = Mathf.Min(o1, o2);
                if (i == 0 || o < depth)
                {
                    depth = o;
                    normal = Vector3.zero;
                    SetAxis(ref normal, i, o1 < o2 ? -1f : 1f);
                }
            }
            for (int i = 0; i < 3; i++)
                SetAxis(ref point, i, (Mathf.Max(Axis(ba.min, i), Axis(bb.min, i)) + Mathf.Min(Axis(ba.max, i), Axis(bb.max, i))) * 0.5f);
            return depth > -Physics.ContactSlop;
        }

        static bool SphereContact(Vector3 c, float r, Collider other, out Vector3 normal, out float depth, out Vector3 point)
        {
            normal = Vector3.up;
            depth = float.NegativeInfinity;
            point = c;
            SphereCollider s = other as SphereCollider;
            BoxCollider b = other as BoxCollider;
            if (s != null)
            {
                Vector3 oc = s.WorldCenter, d = c - oc;
                float dist = d.magnitude, or = s.WorldRadius;
                if (dist > 1e-6f) normal = d / dist;
                depth = r + or - dist;
                point = oc + normal * or;
            }
            else if (b != null)
            {
                Quaternion rot = b.transform.rotation;
                Vector3 bc = b.WorldCenter, h = b.WorldHalfExtents;
                Vector3 p = Quaternion.Inverse(rot) * (c - bc);
                Vector3 q = new Vector3(Mathf.Clamp(p.x, -h.x, h.x), Mathf.Clamp(p.y, -h.y, h.y), Mathf.Clamp(p.z, -h.z, h.z));
                Vector3 ln;
                if (q == p)
                {
                    // centre inside: out through the nearest face
                    int axis = 0;
                    float best = float.PositiveInfinity;
                    for (int i = 0; i < 3; i++)
                    {
                        float gap = Axis(h, i) - Mathf.Abs(Axis(p, i));
                        if (gap < best) { best = gap; axis = i; }
                    }
                    ln = Vector3.zero;
                    float sign = Axis(p, axis) >= 0f ? 1f : -1f;
                    SetAxis(ref ln, axis, sign);
                    SetAxis(ref q, axis, sign * Axis(h, axis));
                    depth = r + best;
                }
                else
                {
                    Vector3 diff = p - q;
                    float dist = diff.magnitude;
                    ln = diff / dist;
                    depth = r - dist;
                }
                normal = rot * ln;
                point = bc + rot * q;
            }
            else return false;
            return depth > -Physics.ContactSlop;
        }

        internal static float Axis(Vector3 v, int i) { return i == 0 ? v.x : (i == 1 ? v.y : v.z); }
        internal static void SetAxis(ref Vector3 v, int i, float f) { if (i == 0) v.x = f; else if (i == 1) v.y = f; else v.z = f; }
        internal static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        internal Vector3 WorldHalfExtents { get { return Vector3.Scale(size * 0.5f, Abs(transform.lossyScale)); } }
        internal override float MinHalfSize { get { Vector3 h = WorldHalfExtents; return Mathf.Min(h.x, Mathf.Min(h.y, h.z)); } }

        public override Bounds bounds
        {
            get
            {
                Quaternion rot = transform.rotation;
                Vector3 h = WorldHalfExtents;
                Vector3 e = Abs(rot * new Vector3(h.x, 0f, 0f)) + Abs(rot * new Vector3(0f, h.y, 0f)) + Abs(rot * new Vector3(0f, 0f, h.z));
                return new Bounds(WorldCenter, e * 2f);
            }
        }

        // slab test in the box's own axes
        internal override bool RayTest(Ray ray, out float dist, out Vector3 normal)
        {
            Quaternion rot = transform.rotation, inv = Quaternion.Inverse(rot);
            Vector3 o = inv * (ray.origin - WorldCenter), d = inv * ray.direction, h = WorldHalfExtents;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = 0;
            dist = 0f;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                float oi = Axis(o, i), di = Axis(d, i), hi = Axis(h, i);
                if (Mathf.Abs(di) < 1e-9f) { if (Mathf.Abs(oi) > hi) return false; continue; }
                float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                if (t1 > tmin) { tmin = t1; axis = i; }
                tmax = Mathf.Min(tmax, t2);
            }
            if (tmin > tmax || tmin < 0f) return false;
            SetAxis(ref normal, axis, Axis(d, axis) > 0f ? -1f : 1f);
            normal = rot * normal;
            dist = tmin;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        internal float WorldRadius { get { Vector3 s = Abs(transform.lossyScale); return radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z)); } }
        internal override float MinHalfSize { get { return WorldRadius; } }

        public override Bounds bounds { get { float r = WorldRadius; return new Bounds(WorldCenter, new Vector3(r, r, r) * 2f); } }

        internal override bool RayTest(Ray ray, out float dist, out Vector3 normal)
        {
            Vector3 m = ray.origin - WorldCenter;
            float r = WorldRadius, b = Vector3.Dot(m, ray.direction), c = Vector3.Dot(m, m) - r * r;
            float disc = b * b - c;
            dist = 0f;
            normal = Vector3.zero;
            if (c < 0f || disc < 0f || b > 0f) return false;
            dist = -b - Mathf.Sqrt(disc);
            normal = (m + ray.direction * dist) / r;
            return true;
        }
    }
}
