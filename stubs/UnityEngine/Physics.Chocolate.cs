// Stand-in for the Unity engine (UnityEngine): the collision details handed with OnCollisionEnter/Exit (the
// host builds and sends them).
namespace UnityEngine
{
    public partial class Collision
    {
        public Collider collider { get; set; }
    }
}
