// Stand-in for the Unity engine (UnityEngine): physics without simulation. Colliders know their shape in
// world space; Physics.Raycast/RaycastAll test a ray against the enabled colliders of active objects (a box
// in its own space, a sphere, a capsule by its bounds, a mesh by its triangles or else its bounds) with
// layer masks. Rigidbodies keep their values; nothing moves by itself, and collision and trigger messages
// reach a script only when the host sends them (SendMessage).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public partial struct LayerMask
    {
        private int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };
    }

    public partial struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Vector2 textureCoord { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public partial class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        /// <summary>No simulation step integrates a force: on a body that is not kinematic (unit mass), a velocity change or an
        /// impulse acts at once, a force or an acceleration as over one frame; forces are also summed (GetAccumulatedForce).</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Force) accumulatedForce += force;
            if (!isKinematic) velocity += mode == ForceMode.VelocityChange || mode == ForceMode.Impulse ? force : force * Time.deltaTime;
        }
    }

    public partial class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public Bounds bounds => WorldBounds(LocalBounds);
        internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.one);

        internal Bounds WorldBounds(Bounds local)
        {
            var m = transform.localToWorldMatrix;
            var b = new Bounds(m.MultiplyPoint3x4(local.center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(m.MultiplyPoint3x4(local.center + Vector3.Scale(local.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
            return b;
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!enabled || gameObject == null || !gameObject.activeInHierarchy || !Intersect(ray, out var hit) || hit.distance > maxDistance) return false;
            hit.collider = this;
            hitInfo = hit;
            return true;
        }

        /// <summary>The ray against the world bounds; shapes refine it.</summary>
        internal virtual bool Intersect(Ray ray, out RaycastHit hit)
        {
            hit = default;
            var b = bounds;
            if (!b.IntersectRay(ray, out var d)) return false;
            hit.distance = d; hit.point = ray.GetPoint(d);
            var local = hit.point - b.center;
            var n = new Vector3(local.x / Mathf.Max(b.extents.x, 1E-06f), local.y / Mathf.Max(b.extents.y, 1E-06f), local.z / Mathf.Max(b.extents.z, 1E-06f));
            hit.normal = Mathf.Abs(n.x) >= Mathf.Abs(n.y) && Mathf.Abs(n.x) >= Mathf.Abs(n.z) ? new Vector3(Mathf.Sign(n.x), 0, 0) : Mathf.Abs(n.y) >= Mathf.Abs(n.z) ? new Vector3(0, Mathf.Sign(n.y), 0) : new Vector3(0, 0, Mathf.Sign(n.z));
            return true;
        }
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds LocalBounds => new Bounds(center, size);

        internal override bool Intersect(Ray ray, out RaycastHit hit)
        {
            hit = default;
            var toLocal = transform.worldToLocalMatrix;
            var localRay = new Ray(toLocal.MultiplyPoint3x4(ray.origin), toLocal.MultiplyVector(ray.direction));
            var b = LocalBounds;
            if (!b.IntersectRay(localRay, out var d)) return false;
            var local = localRay.GetPoint(d);
            hit.point = transform.TransformPoint(local);
            hit.distance = Vector3.Distance(ray.origin, hit.point);
            var n = local - b.center;
            n = new Vector3(n.x / Mathf.Max(b.extents.x, 1E-06f), n.y / Mathf.Max(b.extents.y, 1E-06f), n.z / Mathf.Max(b.extents.z, 1E-06f));
            var face = Mathf.Abs(n.x) >= Mathf.Abs(n.y) && Mathf.Abs(n.x) >= Mathf.Abs(n.z) ? new Vector3(Mathf.Sign(n.x), 0, 0) : Mathf.Abs(n.y) >= Mathf.Abs(n.z) ? new Vector3(0, Mathf.Sign(n.y), 0) : new Vector3(0, 0, Mathf.Sign(n.z));
            hit.normal = transform.TransformDirection(face).normalized;
            return true;
        }
    }

    public partial class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Bounds LocalBounds => new Bounds(center, Vector3.one * radius * 2f);
        private float WorldRadius { get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }

        internal override bool Intersect(Ray ray, out RaycastHit hit)
        {
            hit = default;
            var c = transform.TransformPoint(center);
            var r = WorldRadius;
            if (r <= 0f) return false;
            var oc = ray.origin - c;
            var b = Vector3.Dot(oc, ray.direction);
            var disc = b * b - (oc.sqrMagnitude - r * r);
            if (disc < 0f) return false;
            var sq = Mathf.Sqrt(disc);
            var d = -b - sq;
            if (d < 0f) d = -b + sq;
            if (d < 0f) return false;
            // A ray that starts inside the sphere hits it at distance 0 here; Unity's raycasts do
            // not detect a collider whose inside holds the ray's origin.
            if (oc.sqrMagnitude <= r * r) d = 0f;
            hit.distance = d; hit.point = ray.GetPoint(d); hit.normal = (hit.point - c).normalized;
            return true;
        }
    }

    public partial class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override Bounds LocalBounds
        {
            get { var s = Vector3.one * radius * 2f; s[direction] = Mathf.Max(height, radius * 2f); return new Bounds(center, s); }
        }
    }

    public partial class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// The convex flag is kept but changes nothing here. Unity tests a convex mesh collider
        /// against the mesh's hull rather than its triangles.
        /// </summary>
        public bool convex { get; set; }
        private Mesh Mesh => sharedMesh != null ? sharedMesh : GetComponent<MeshFilter>()?.sharedMesh;
        internal override Bounds LocalBounds => Mesh != null ? Mesh.bounds : new Bounds(Vector3.zero, Vector3.zero);

        /// <summary>The nearest triangle the ray crosses, with its texture coordinate; a mesh without triangles is tested by its bounds.</summary>
        internal override bool Intersect(Ray ray, out RaycastHit hit)
        {
            hit = default;
            var mesh = Mesh;
            if (mesh == null) return false;
            var tris = mesh.triangles; var verts = mesh.vertices; var uv = mesh.uv;
            if (tris.Length < 3) return base.Intersect(ray, out hit);
            var m = transform.localToWorldMatrix;
            var best = float.MaxValue;
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 a = m.MultiplyPoint3x4(verts[tris[i]]), b = m.MultiplyPoint3x4(verts[tris[i + 1]]), c = m.MultiplyPoint3x4(verts[tris[i + 2]]);
                Vector3 e1 = b - a, e2 = c - a, p = Vector3.Cross(ray.direction, e2);
                var det = Vector3.Dot(e1, p);
                // A near-zero determinant only skips rays parallel to the triangle, so a triangle
                // is hit from both sides here. Unity skips back faces unless
                // Physics.queriesHitBackfaces is set.
                if (Mathf.Abs(det) < 1E-09f) continue;
                var t0 = ray.origin - a;
                var u = Vector3.Dot(t0, p) / det;
                if (u < 0f || u > 1f) continue;
                var q = Vector3.Cross(t0, e1);
                var v = Vector3.Dot(ray.direction, q) / det;
                if (v < 0f || u + v > 1f) continue;
                var d = Vector3.Dot(e2, q) / det;
                if (d < 0f || d >= best) continue;
                best = d;
                hit.distance = d; hit.point = ray.GetPoint(d); hit.normal = Vector3.Cross(e1, e2).normalized;
                if (uv.Length == verts.Length) hit.textureCoord = uv[tris[i]] * (1f - u - v) + uv[tris[i + 1]] * u + uv[tris[i + 2]] * v;
            }
            return best < float.MaxValue;
        }
    }

    public static partial class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public static bool queriesHitTriggers { get; set; } = true;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = RaycastAll(ray, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Length > 0 ? hits[0] : default;
            return hits.Length > 0;
        }

        /// <summary>Every collider the ray crosses within maxDistance, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var triggers = queryTriggerInteraction == QueryTriggerInteraction.Collide || queryTriggerInteraction == QueryTriggerInteraction.UseGlobal && queriesHitTriggers;
            var hits = new List<RaycastHit>();
            foreach (var go in EngineHost.LiveObjects())
            {
                if (!go.activeInHierarchy || (layerMask & 1 << go.layer) == 0) continue;
                foreach (var c in go.GetComponents<Collider>())
                    if ((triggers || !c.isTrigger) && c.Raycast(ray, out var hit, maxDistance)) hits.Add(hit);
            }
            // The hits are sorted nearest first here, whereas Unity's RaycastAll gives them in no
            // guaranteed order.
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }
}
