// Stand-in for the Unity engine, not the engine: a plain physics step, colliders, raycasts and the terrain.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }
    public enum RigidbodyConstraints { None, FreezeAll }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;   // host: how fast turning dies away
        public bool useGravity = true;
        public bool freezeRotation;
        public Vector3 velocity;
        public Vector3 centerOfMass;
        public RigidbodyConstraints constraints;
        internal Vector3 angularVelocity, force;   // angular velocity in local axes, radians a second

        public void AddForce(Vector3 force) => this.force += force;
        public void AddForce(float x, float y, float z, ForceMode mode) => Apply(new Vector3(x, y, z), mode);
        public void AddRelativeForce(float x, float y, float z, ForceMode mode) => Apply(transform.rotation * new Vector3(x, y, z), mode);
        public void AddRelativeTorque(float x, float y, float z, ForceMode mode)
        {
            // Torque is divided by mass alone here, while Unity divides it by the body's inertia
            // tensor, so turning rates differ from Unity's for the same torque.
            var torque = new Vector3(x, y, z) / mass;
            angularVelocity += mode == ForceMode.Impulse ? torque : torque * Time.deltaTime;
        }
        void Apply(Vector3 f, ForceMode mode)
        {
            if (mode == ForceMode.Impulse) velocity += f / mass;
            else force += f;
        }

        internal void Step(float dt)
        {
            if (constraints == RigidbodyConstraints.FreezeAll)
            {
                velocity = angularVelocity = force = Vector3.zero;
                return;
            }
            velocity += ((useGravity ? new Vector3(0, -9.81f, 0) : Vector3.zero) + force / mass) * dt;
            velocity *= Mathf.Clamp01(1 - drag * dt);
            force = Vector3.zero;
            transform.position += velocity * dt;
            if (freezeRotation) return;
            angularVelocity *= Mathf.Clamp01(1 - angularDrag * dt);
            transform.rotation = transform.rotation * Quaternion.Euler(angularVelocity * (Mathf.Rad2Deg * dt));
        }
    }

    public class Joint : Component
    {
        public float breakForce = float.PositiveInfinity;
    }

    public class FixedJoint : Joint { }

    public class SpringJoint : Joint
    {
        public Rigidbody connectedBody;
        public float spring, damper, minDistance, maxDistance;
        public bool enableCollision, autoConfigureConnectedAnchor = true;
        public Vector3 anchor, connectedAnchor;
    }

    public class Collider : Component
    {
        public bool isTrigger;
        // The distance from a point to the surface, negative inside.
        internal virtual float Gap(Vector3 point) => float.PositiveInfinity;
        internal virtual bool Cast(Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0; normal = Vector3.zero;
            return false;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;
        internal Vector3 WorldCenter => transform.position + transform.rotation * Vector3.Scale(transform.lossyScale, center);
        internal float WorldRadius
        {
            get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
        }
        internal override float Gap(Vector3 point) => Vector3.Distance(point, WorldCenter) - WorldRadius;

        // A ray that starts inside the sphere does not hit it.
        internal override bool Cast(Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0; normal = Vector3.zero;
            Vector3 offset = origin - WorldCenter;
            float b = Vector3.Dot(offset, direction), c = Vector3.Dot(offset, offset) - WorldRadius * WorldRadius;
            if (c < 0 || b * b - c < 0) return false;
            distance = -b - Mathf.Sqrt(b * b - c);
            if (distance < 0 || distance > maxDistance) return false;
            normal = (origin + direction * distance - WorldCenter).normalized;
            return true;
        }
    }

    public class TerrainCollider : Collider
    {
        Terrain terrain => GetComponent<Terrain>();

        internal override float Gap(Vector3 point) =>
            terrain.Covers(point) ? point.y - terrain.WorldHeight(point) : float.PositiveInfinity;

        // Marches along the ray over the height field and refines the crossing.
        internal override bool Cast(Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0; normal = Vector3.zero;
            var data = terrain.terrainData;
            float step = Math.Min(data.size.x, data.size.z) / Math.Max(2, data.heights.GetLength(0)) / 2f;
            float limit = Math.Min(maxDistance, data.size.magnitude * 2 + Vector3.Distance(origin, terrain.transform.position));
            if (Gap(origin) < 0) return false;
            for (float t = step; t <= limit + step; t += step)
            {
                float end = Math.Min(t, limit);
                if (!(Gap(origin + direction * end) < 0)) { if (end >= limit) break; continue; }
                float low = t - step, high = end;
                for (int i = 0; i < 20; i++)
                {
                    float mid = (low + high) / 2;
                    if (Gap(origin + direction * mid) < 0) high = mid; else low = mid;
                }
                distance = high;
                Vector3 p = origin + direction * high;
                float e = step;
                normal = new Vector3(terrain.WorldHeight(p - new Vector3(e, 0, 0)) - terrain.WorldHeight(p + new Vector3(e, 0, 0)), 2 * e,
                    terrain.WorldHeight(p - new Vector3(0, 0, e)) - terrain.WorldHeight(p + new Vector3(0, 0, e))).normalized;
                return true;
            }
            return false;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Transform transform;
        public Rigidbody rigidbody;
    }

    public static class Physics
    {
        internal const int DefaultRaycastLayers = ~(1 << 2);
        internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static Collider[] Colliders() => EngineHost.Active<Collider>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) =>
            Raycast(origin, direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            direction = direction.normalized;
            float best = float.PositiveInfinity;
            foreach (var collider in Colliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0) continue;
                if (collider.Cast(origin, direction, maxDistance, out float distance, out Vector3 normal) && distance < best)
                {
                    best = distance;
                    // The rigidbody is looked up only on the hit collider's own object here, while
                    // Unity's RaycastHit.rigidbody is the collider's attached body, which may sit
                    // on a parent.
                    hitInfo = new RaycastHit
                    {
                        point = origin + direction * distance, normal = normal, distance = distance,
                        transform = collider.transform, rigidbody = collider.GetComponent<Rigidbody>()
                    };
                }
            }
            return best < float.PositiveInfinity;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) =>
            Raycast(start, end - start, out hitInfo, Vector3.Distance(start, end), layerMask);

        // One fixed step: joints set to break go, bodies move, and triggers report what they touch.
        internal static void Step(float dt)
        {
            foreach (var o in EngineHost.objects.Where(o => o.activeInHierarchy).ToArray())
            {
                // A joint goes only when its breakForce is zero or below, and no OnJointBreak is
                // sent. Unity breaks a joint when the force on it exceeds breakForce, and here
                // joints neither hold nor pull any bodies.
                foreach (var joint in o.GetComponents<Joint>()) if (joint.breakForce <= 0) EngineHost.DestroyNow(joint);
                o.GetComponent<Rigidbody>()?.Step(dt);
            }
            var colliders = Colliders();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Only pairs with a trigger are checked, so solid colliders never push bodies
                    // apart and bodies fall through the terrain, unlike Unity. Neither side needs
                    // a Rigidbody here, though Unity sends trigger messages only when one is
                    // present.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    var sphere = a as SphereCollider ?? b as SphereCollider;
                    // A pair without a SphereCollider never reports here, whereas Unity tests
                    // triggers of every collider shape; no OnTriggerStay is sent either.
                    if (sphere == null) continue;
                    var other = sphere == a ? b : a;
                    bool overlap = other.Gap(sphere.WorldCenter) < sphere.WorldRadius;
                    if (overlap == touching.Contains((a, b))) continue;
                    string message = overlap ? "OnTriggerEnter" : "OnTriggerExit";
                    if (overlap) touching.Add((a, b)); else touching.Remove((a, b));
                    foreach (var c in a.gameObject.components.ToArray()) EngineHost.Call(c, message, b);
                    foreach (var c in b.gameObject.components.ToArray()) EngineHost.Call(c, message, a);
                }
        }
    }

    public enum DetailRenderMode { GrassBillboard, VertexLit, Grass }

    public class TreePrototype
    {
        public GameObject prefab;
    }

    public class TerrainData : Object
    {
        public Vector3 size = new Vector3(1000, 600, 1000);
        public float[,] heights = new float[2, 2];   // host: [z, x], 0..1 of size.y
        public TreePrototype[] treePrototypes = new TreePrototype[0];
        public float wavingGrassSpeed, wavingGrassAmount, wavingGrassStrength;
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData;

        public static Terrain activeTerrain => EngineHost.Active<Terrain>().FirstOrDefault(t => t.enabled);

        internal bool Covers(Vector3 p)
        {
            Vector3 local = p - transform.position;
            return local.x >= 0 && local.z >= 0 && local.x <= terrainData.size.x && local.z <= terrainData.size.z;
        }
        internal float WorldHeight(Vector3 p) => transform.position.y + SampleHeight(p);

        // The height of the ground below a point, relative to the terrain's own y.
        public float SampleHeight(Vector3 worldPosition)
        {
            var h = terrainData.heights;
            int rows = h.GetLength(0), cols = h.GetLength(1);
            Vector3 local = worldPosition - transform.position;
            float u = Mathf.Clamp(local.x / terrainData.size.x, 0, 1) * (cols - 1), v = Mathf.Clamp(local.z / terrainData.size.z, 0, 1) * (rows - 1);
            int x0 = Math.Min((int)u, cols - 2), z0 = Math.Min((int)v, rows - 2);
            float fx = u - x0, fz = v - z0;
            float height = Mathf.Lerp(Mathf.Lerp(h[z0, x0], h[z0, x0 + 1], fx), Mathf.Lerp(h[z0 + 1, x0], h[z0 + 1, x0 + 1], fx), fz);
            return height * terrainData.size.y;
        }
    }
}
