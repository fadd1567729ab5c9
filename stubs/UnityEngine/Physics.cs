// Stand-in for the Unity engine, which can't be had here: rigidbodies, colliders as bounding spheres, ray tests and collisions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }
    public enum CollisionDetectionMode { Continuous }
    public enum RigidbodyInterpolation { None }

    public class PhysicMaterial : Object { }

    public struct LayerMask
    {
        int mask;
        public int value { get { return mask; } }
        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int m) { return new LayerMask { mask = m }; }
        static readonly string[] names = new string[32];
        static LayerMask()
        {
            names[0] = "Default"; names[8] = "Background Objects"; names[9] = "UI Only"; names[12] = "Weapons";
        }
        /// <summary>
        /// Only four names are known here, so the engine's other built-in layers, such as Water or
        /// UI, give -1 in this stub, unlike Unity.
        /// </summary>
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }

    public class Rigidbody : Component
    {
        internal Vector3 velocity, angularVelocity;
        public float mass = 1f, drag, angularDrag = 0.05f;
        public bool useGravity = true, isKinematic, freezeRotation;
        public CollisionDetectionMode collisionDetectionMode;
        public RigidbodyInterpolation interpolation;
        Vector3 force, torque;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Impulse) velocity += f / mass; else force += f;
        }
        public void AddRelativeForce(Vector3 f, ForceMode mode) { AddForce(transform.rotation * f, mode); }
        public void AddRelativeTorque(Vector3 t, ForceMode mode)
        {
            t = transform.rotation * t;
            if (mode == ForceMode.Impulse) angularVelocity += t / Inertia; else torque += t;
        }
        // A solid ball the size of its collider.
        float Inertia
        {
            get
            {
                Collider c = GetComponent<Collider>();
                float r = c ? c.SphereRadius : 1f;
                return 0.4f * mass * r * r;
            }
        }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

        // Forces over the step, then drag, then motion; turning is capped at 7 rad/s as the engine does.
        internal void Integrate(float dt)
        {
            if (isKinematic) { force = torque = Vector3.zero; return; }
            // Gravity is never applied here, even with useGravity set, unlike Unity, which pulls
            // such bodies down every physics step.
            velocity += force / mass * dt;
            angularVelocity += torque / Inertia * dt;
            force = torque = Vector3.zero;
            velocity *= Mathf.Max(0f, 1f - drag * dt);
            angularVelocity *= Mathf.Max(0f, 1f - angularDrag * dt);
            if (angularVelocity.magnitude > 7f) angularVelocity = angularVelocity.normalized * 7f;
            if (freezeRotation) angularVelocity = Vector3.zero;
            transform.position += velocity * dt;
            if (angularVelocity != Vector3.zero)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts;
        public Vector3 impactForceSum;
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public PhysicMaterial sharedMaterial;

        internal virtual Vector3 LocalExtents { get { return new Vector3(0.5f, 0.5f, 0.5f); } }
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale, e = LocalExtents;
                return new Bounds(transform.TransformPoint(LocalCenter), 2 * new Vector3(Math.Abs(e.x * s.x), Math.Abs(e.y * s.y), Math.Abs(e.z * s.z)));
            }
        }
        internal Vector3 Centre { get { return bounds.center; } }
        internal float Radius { get { return bounds.extents.magnitude; } }
        internal virtual float SphereRadius { get { return Radius; } }
        internal bool Live { get { return !destroyed && enabled && gameObject.activeInHierarchy && !gameObject.prefab; } }
        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r) return r; }
                return null;
            }
        }

        public Vector3 ClosestPointOnBounds(Vector3 p)
        {
            Bounds b = bounds;
            return new Vector3(Mathf.Clamp(p.x, b.center.x - b.extents.x, b.center.x + b.extents.x),
                Mathf.Clamp(p.y, b.center.y - b.extents.y, b.center.y + b.extents.y),
                Mathf.Clamp(p.z, b.center.z - b.extents.z, b.center.z + b.extents.z));
        }

        // A ray that starts inside the sphere doesn't hit it, as with the engine's colliders.
        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            Vector3 oc = ray.origin - Centre;
            float r = SphereRadius, b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - r * r;
            if (c <= 0) return false;
            float disc = b * b - c;
            if (disc < 0) return false;
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0 || t > maxDistance) return false;
            hit.distance = t;
            hit.point = ray.origin + ray.direction * t;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;
        internal override Vector3 LocalExtents { get { return new Vector3(radius, radius, radius); } }
        internal override Vector3 LocalCenter { get { return center; } }
        internal override float SphereRadius { get { Vector3 e = bounds.extents; return Math.Max(e.x, Math.Max(e.y, e.z)); } }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2f;
        public Vector3 center;
        /// <summary>
        /// In this stub the capsule always lies along the local Y axis; Unity's CapsuleCollider can
        /// also be turned to X or Z with its direction setting.
        /// </summary>
        internal override Vector3 LocalExtents { get { return new Vector3(radius, Math.Max(radius, height / 2), radius); } }
        internal override Vector3 LocalCenter { get { return center; } }
    }

    // The mesh is taken as a unit box scaled with its object.
    public class MeshCollider : Collider { }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders(int mask)
        {
            return Engine.scene.Where(g => !g.destroyed && (mask & (1 << g.layer)) != 0)
                .SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Live).ToList();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            Ray ray = new Ray(origin, direction);
            foreach (Collider c in Colliders(layerMask))
            {
                RaycastHit h;
                if (c.Raycast(ray, out h, distance) && (!found || h.distance < hitInfo.distance)) { hitInfo = h; found = true; }
            }
            return found;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            RaycastHit h;
            return Raycast(origin, direction, out h, distance, layerMask);
        }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);
        }

        /// <summary>Moves the bodies, then reports pairs whose bounding spheres start to overlap.</summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody body in Engine.scene.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
                if (!body.destroyed) body.Integrate(dt);
            List<Collider> all = Colliders(~0);
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((!ra && !rb) || ra == rb) continue;
                    if ((a.Centre - b.Centre).magnitude > a.SphereRadius + b.SphereRadius) continue;
                    now.Add((a, b));
                    // Only Enter messages are sent, and bodies that touch are not pushed apart;
                    // Unity also sends Stay and Exit messages and resolves the contact.
                    if (!contacts.Contains((a, b))) Touch(a, b, ra, rb);
                }
            contacts = now;
        }

        static void Touch(Collider a, Collider b, Rigidbody ra, Rigidbody rb)
        {
            if (a.isTrigger || b.isTrigger)
            {
                Tell(a, ra, "OnTriggerEnter", b);
                Tell(b, rb, "OnTriggerEnter", a);
                return;
            }
            Vector3 va = ra ? ra.velocity : Vector3.zero, vb = rb ? rb.velocity : Vector3.zero;
            Tell(a, ra, "OnCollisionEnter", Hit(a, b, vb - va, rb));
            Tell(b, rb, "OnCollisionEnter", Hit(b, a, va - vb, ra));
        }

        // What `self` is told about `other`.
        static Collision Hit(Collider self, Collider other, Vector3 relative, Rigidbody otherBody)
        {
            Vector3 n = (self.Centre - other.Centre).normalized;
            Vector3 point = other.Centre + n * other.SphereRadius;
            return new Collision
            {
                collider = other,
                contacts = new[] { new ContactPoint { point = (point + self.Centre - n * self.SphereRadius) / 2, normal = n } },
                impactForceSum = relative * (otherBody ? otherBody.mass : 1f)
            };
        }

        static void Tell(Collider c, Rigidbody body, string message, object arg)
        {
            Engine.SendToObject(c.gameObject, message, arg);
            if (body && body.gameObject != c.gameObject) Engine.SendToObject(body.gameObject, message, arg);
        }
    }
}
