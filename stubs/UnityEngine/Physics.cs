// Stand-in for the Unity engine's physics (UnityEngine): box colliders (triggers included) found by
// OverlapSphere and Raycast, layers by name, and rigidbodies moved by velocity, impulses and gravity.
// Bodies do not collide with each other.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal bool Overlaps(Vector3 point, float radius)
        {
            var local = transform.InverseTransformPoint(point) - center;
            var closest = new Vector3(Mathf.Clamp(local.x, -size.x / 2, size.x / 2), Mathf.Clamp(local.y, -size.y / 2, size.y / 2), Mathf.Clamp(local.z, -size.z / 2, size.z / 2));
            return Vector3.Distance(transform.TransformPoint(center + closest), point) <= radius;
        }

        // Slab test in the box's own space along the ray's segment; returns the fraction of maxDistance, or -1.
        internal float Cast(Ray ray, float maxDistance)
        {
            var from = transform.InverseTransformPoint(ray.origin) - center;
            var step = transform.InverseTransformPoint(ray.origin + ray.direction.normalized * maxDistance) - center - from;
            float enter = 0f, exit = 1f;
            float[] start = { from.x, from.y, from.z }, delta = { step.x, step.y, step.z }, half = { size.x / 2, size.y / 2, size.z / 2 };
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(delta[axis]) < 1e-9f)
                {
                    if (Math.Abs(start[axis]) > half[axis])
                        return -1f;
                    continue;
                }
                float t1 = (-half[axis] - start[axis]) / delta[axis], t2 = (half[axis] - start[axis]) / delta[axis];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            return enter <= exit ? enter : -1f;
        }
    }

    public class BoxCollider : Collider
    {
    }

    public enum ForceMode { Force, Acceleration, Impulse }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public bool useGravity = true;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
            }
        }

        /// <summary>
        /// Torque is divided by mass only; Unity divides by the body's inertia tensor.
        /// </summary>
        public void AddTorque(Vector3 torque) => angularVelocity += torque / mass * Time.fixedDeltaTime;

        /// <summary>
        /// Empty here; Unity recomputes the centre of mass from the attached colliders.
        /// </summary>
        public void ResetCenterOfMass()
        {
        }

        // Mass from the density and the volume of the body's box collider.
        public void SetDensity(float density)
        {
            var box = GetComponent<Collider>();
            var volume = box == null ? Vector3.one : Vector3.Scale(box.size, transform.lossyScale);
            mass = Math.Max(1e-3f, density * Math.Abs(volume.x * volume.y * volume.z));
        }

        internal void Step(float deltaTime)
        {
            if (useGravity)
                velocity += Physics.gravity * deltaTime;
            transform.position += velocity * deltaTime;
            transform.rotation = Quaternion.Euler(angularVelocity * (deltaTime * Mathf.Rad2Deg)) * transform.rotation;
        }
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public static class LayerMask
    {
        /// <summary>
        /// NameToLayer only knows these fixed names, so any other name gives -1; Unity reads the
        /// layer names from the project's settings.
        /// </summary>
        private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Broken Segment" };

        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static int GetMask(params string[] layerNames) => layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (mask, l) => mask | 1 << l);
    }

    public static class Physics
    {
        public const int AllLayers = ~0;
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        private static Collider[] Colliders(int layerMask) =>
            Object.FindObjectsOfType<Collider>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0).ToArray();

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) =>
            Colliders(layerMask).Where(c => c.Overlaps(position, radius)).ToArray();

        /// <summary>
        /// A ray that starts inside a box still hits it here at distance 0, because enter stays at
        /// 0; Unity does not report colliders that contain the ray's origin.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            float best = float.PositiveInfinity;
            foreach (var collider in Colliders(layerMask))
            {
                float fraction = collider.Cast(ray, maxDistance);
                if (fraction >= 0f && fraction * maxDistance < best)
                {
                    best = fraction * maxDistance;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction.normalized * best, distance = best, collider = collider };
                }
            }
            return best < float.PositiveInfinity;
        }
    }
}
