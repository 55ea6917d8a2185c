// Stand-in for the Unity engine (UnityEngine): the data a collision message carries, a rigidbody's
// constraints and position, and the sphere overlap query. No simulation makes a collision: the host builds
// it (the other collider and the contact points) and sends OnCollisionEnter/Stay itself.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Collision
    {
        public Collider collider { get; set; }
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
        [System.NonSerialized] private GameObject other;
        public GameObject gameObject { get => other != null ? other : collider != null ? collider.gameObject : null; set => other = value; }
        public Transform transform => gameObject != null ? gameObject.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public partial struct ContactPoint
    {
        public Vector3 normal { get; set; }
    }

    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8 }

    public partial class Rigidbody
    {
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
    }

    public static partial class Physics
    {
        /// <summary>The enabled colliders of active objects in the mask whose world bounds reach within radius of position.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var found = new List<Collider>();
            foreach (var go in EngineHost.LiveObjects())
            {
                if (!go.activeInHierarchy || (layerMask & 1 << go.layer) == 0) continue;
                foreach (var c in go.GetComponents<Collider>())
                    if (c.enabled && (queriesHitTriggers || !c.isTrigger) && (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) found.Add(c);
            }
            return found.ToArray();
        }

        public const int AllLayers = ~0;
    }
}
