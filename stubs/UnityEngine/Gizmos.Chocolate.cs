// Stand-in for the Unity engine (UnityEngine): the wire-sphere gizmo, which draws nothing here.
namespace UnityEngine
{
    public static partial class Gizmos
    {
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
