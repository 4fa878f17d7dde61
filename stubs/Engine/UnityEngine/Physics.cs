// Stand-in for Unity's physics (UnityEngine.Rigidbody, Physics, Collision, ContactPoint, RaycastHit, Ray,
// Bounds, ForceMode; Unity engine, not available here): a rigidbody integrates its forces, torque,
// gravity and drag at each fixed step, moves in sub-steps short enough not to pass through a thin
// collider, bounces off the other colliders (restitution and friction, plain) and sends
// OnCollisionEnter/Stay/Exit and OnTriggerEnter/Exit to both GameObjects.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public static float bounceThreshold = 2f;   // slower approaches do not bounce
        /// <summary>
        /// Restitution and friction are these single global values, applied to every contact; Unity
        /// takes them from the physic materials of both colliders.
        /// </summary>
        public static float restitution = 0.55f;
        public static float friction = 0.3f;
        public const int DefaultRaycastLayers = ~4;
        internal const float ContactSlop = 0.005f;

        // every enabled collider on an active GameObject of the live scene (not prefabs, placeholders)
        internal static List<Collider> LiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in GameObject._all.ToArray())
                if (go.transform.parent == null && !EngineLoop.IsHidden(go)) Collect(go, list);
            return list;
        }
        static void Collect(GameObject go, List<Collider> list)
        {
            if (go._destroyed || !go.activeSelf) return;
            foreach (Component c in go._components)
            {
                Collider col = c as Collider;
                if (col != null && !col._destroyed && col.enabled) list.Add(col);
            }
            foreach (Transform t in go.transform._children.ToArray()) Collect(t.gameObject, list);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider c in LiveColliders())
            {
                RaycastHit h;
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out h, distance) && (!found || h.distance < hitInfo.distance))
                {
                    hitInfo = h;
                    found = true;
                }
            }
            return found;
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1f, drag, angularDrag = 0.05f, maxAngularVelocity = 7f;
        public bool useGravity = true, isKinematic, useConeFriction, detectCollisions = true;
        public Vector3 velocity, angularVelocity;

        Vector3 _accel, _deltaV, _angAccel, _deltaW;
        // the colliders touched (false) or overlapped as triggers (true) at the last step
        Dictionary<Collider, bool> _touching = new Dictionary<Collider, bool>();

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode) { Add(force, mass, mode, ref _accel, ref _deltaV); }
        public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            // Unity builds a per-axis inertia tensor from all of the body's colliders. This stub
            // uses one scalar instead: the solid-sphere value of a SphereCollider if the body has
            // one, otherwise the mass itself.
            SphereCollider s = GetComponent<SphereCollider>();   // a solid sphere's inertia, else the mass
            float inertia = s == null ? mass : 0.4f * mass * s.WorldRadius * s.WorldRadius;
            Add(torque, inertia, mode, ref _angAccel, ref _deltaW);
        }

        // forces act over the next fixed step, impulses at once
        static void Add(Vector3 f, float m, ForceMode mode, ref Vector3 accel, ref Vector3 delta)
        {
            if (mode == ForceMode.Force) accel += f / m;
            else if (mode == ForceMode.Acceleration) accel += f;
            else if (mode == ForceMode.Impulse) delta += f / m;
            else delta += f;
        }

        struct Touch { public bool trigger; public Collider mine; public Vector3 point, normal, relVelocity; }

        internal override void EngineFixedUpdate(float dt)
        {
            if (!isKinematic)
            {
                velocity += (_accel + (useGravity ? Physics.gravity : Vector3.zero)) * dt + _deltaV;
                velocity *= Mathf.Clamp01(1f - drag * dt);
                angularVelocity += _angAccel * dt + _deltaW;
                angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
                if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            }
            _accel = _deltaV = _angAccel = _deltaW = Vector3.zero;

            // own colliders, and the others (a pair with another moving body is that body's if it came first)
            List<Collider> mine = new List<Collider>(), others = new List<Collider>();
            float minSize = float.PositiveInfinity;
            if (detectCollisions)
                foreach (Collider c in Physics.LiveColliders())
                {
                    Rigidbody rb = c.attachedRigidbody;
                    if (rb == this) { mine.Add(c); minSize = Mathf.Min(minSize, c.MinHalfSize); }
                    else if (rb == null || rb.isKinematic || !rb.detectCollisions || rb._instanceId > _instanceId) others.Add(c);
                }

            float travel = velocity.magnitude * dt;
            int steps = isKinematic || mine.Count == 0 ? 1 : Mathf.Clamp(Mathf.CeilToInt(travel / Mathf.Max(minSize * 0.5f, 0.001f)), 1, 500);
            Dictionary<Collider, Touch> now = new Dictionary<Collider, Touch>();
            for (int i = 0; i < steps; i++)
            {
                if (!isKinematic) transform.position += velocity * (dt / steps);
                foreach (Collider m in mine)
                    foreach (Collider o in others)
                        Resolve(m, o, now);
            }
            if (!isKinematic && angularVelocity.sqrMagnitude > 0f)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity.normalized) * transform.rotation;

            Dictionary<Collider, bool> before = _touching;
            _touching = new Dictionary<Collider, bool>();
            foreach (KeyValuePair<Collider, Touch> kv in now)
            {
                Touch t = kv.Value;
                _touching[kv.Key] = t.trigger;
                bool was;
                bool stays = before.TryGetValue(kv.Key, out was) && was == t.trigger;
                // Only Enter and Exit are sent for triggers here. Unity also sends OnTriggerStay
                // on each fixed step while the overlap lasts.
                if (t.trigger) { if (!stays) SendTrigger("OnTriggerEnter", t.mine, kv.Key); }
                else SendCollision(stays ? "OnCollisionStay" : "OnCollisionEnter", kv.Key, t);
            }
            foreach (KeyValuePair<Collider, bool> kv in before)
            {
                Touch t;
                if (kv.Key._destroyed || (now.TryGetValue(kv.Key, out t) && t.trigger == kv.Value)) continue;
                if (kv.Value) SendTrigger("OnTriggerExit", GetComponent<Collider>(), kv.Key);
                else SendCollision("OnCollisionExit", kv.Key, new Touch { mine = GetComponent<Collider>() });
            }
        }

        void Resolve(Collider m, Collider o, Dictionary<Collider, Touch> now)
        {
            Vector3 n, p;
            float depth;
            if (!Collider.Contact(m, o, out n, out depth, out p)) return;
            bool trigger = m.isTrigger || o.isTrigger;
            if (trigger && depth <= 0f) return;
            Rigidbody orb = o.attachedRigidbody;
            Vector3 rel = velocity - (orb == null ? Vector3.zero : orb.velocity);
            // A kinematic body still records contacts with static colliders here, so it gets
            // OnCollisionEnter, Stay and Exit. Unity sends no collision messages between a
            // kinematic body and a static collider.
            if (!now.ContainsKey(o)) now[o] = new Touch { trigger = trigger, mine = m, point = p, normal = n, relVelocity = rel };
            if (trigger || isKinematic || depth <= 0f) return;
            // Only this body is pushed out and has its velocity changed. The other body, even a
            // moving one, is left as it was, and mass plays no part. Unity shares the response
            // between the two bodies according to their masses.
            transform.position += n * depth;
            float vn = Vector3.Dot(rel, n);
            if (vn >= 0f) return;
            float jn = -(1f + (-vn > Physics.bounceThreshold ? Physics.restitution : 0f)) * vn;
            Vector3 vt = rel - n * vn;
            velocity += n * jn;
            float vtLen = vt.magnitude;
            if (vtLen > 1e-6f) velocity -= vt * (Mathf.Min(vtLen, Physics.friction * jn) / vtLen);
        }

        void SendTrigger(string message, Collider mine, Collider other)
        {
            gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            if (mine != null && !other._destroyed) other.gameObject.SendMessage(message, mine, SendMessageOptions.DontRequireReceiver);
        }

        // each side gets a Collision that names the other side
        void SendCollision(string message, Collider other, Touch t)
        {
            gameObject.SendMessage(message, new Collision(other, t.relVelocity, t.point, t.normal, t.mine), SendMessageOptions.DontRequireReceiver);
            if (t.mine != null && !other._destroyed)
                other.gameObject.SendMessage(message, new Collision(t.mine, -t.relVelocity, t.point, -t.normal, other), SendMessageOptions.DontRequireReceiver);
        }

        internal override void EngineAfterClone() { _touching = new Dictionary<Collider, bool>(); }
    }

    public class Collision
    {
        public Collider collider;
        public Rigidbody rigidbody;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;

        public Collision(Collider other, Vector3 relativeVelocity, Vector3 point, Vector3 normal, Collider thisCollider)
        {
            collider = other;
            rigidbody = other.attachedRigidbody;
            this.relativeVelocity = relativeVelocity;
            // A Collision here always holds exactly one contact point, whereas Unity may report
            // several.
            contacts = new[] { new ContactPoint { point = point, normal = normal, thisCollider = thisCollider, otherCollider = other } };
        }

        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
        public Transform transform { get { return gameObject.transform; } }
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
        public Collider thisCollider, otherCollider;
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
    }

    public struct Ray
    {
        Vector3 _direction;
        public Vector3 origin;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; _direction = direction.normalized; }
        public Vector3 direction { get { return _direction; } set { _direction = value.normalized; } }
        public Vector3 GetPoint(float distance) { return origin + _direction * distance; }
    }

    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
        public bool Contains(Vector3 p)
        {
            Vector3 d = p - center;
            return Mathf.Abs(d.x) <= extents.x && Mathf.Abs(d.y) <= extents.y && Mathf.Abs(d.z) <= extents.z;
        }
        public bool Intersects(Bounds b)
        {
            return min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
        }
    }
}
