// Stands in for the engine's contact points, springs and the rigidbody members the soft body, floaters,
// jellies, bullets and the drain use. No simulation: forces added are summed and kept (no step consumes
// them), springs keep their values, ignored pairs are not recorded; the host builds a Collision and sends it.
namespace UnityEngine
{
    public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }

    public partial struct ContactPoint
    {
        public Vector3 point { get; set; }
    }

    public partial class Rigidbody
    {
        [System.NonSerialized] private Vector3 accumulatedForce;
        public RigidbodyInterpolation interpolation { get; set; }
        public void Sleep() { }
        public void AddForceAtPosition(Vector3 force, Vector3 position) => AddForce(force);
        /// <summary>The sum of the forces added so far.</summary>
        public Vector3 GetAccumulatedForce() => accumulatedForce;
    }

    public partial class SpringJoint : Component
    {
        public Rigidbody connectedBody { get; set; }
        public float spring { get; set; }
        public float damper { get; set; }
    }

    public static partial class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true) { }
    }
}
