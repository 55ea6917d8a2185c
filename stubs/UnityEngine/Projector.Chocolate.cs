// Stand-in for the Unity engine (UnityEngine): the Projector component (projects a material, such as a shadow,
// onto the scene); it keeps its values, nothing is drawn.
namespace UnityEngine
{
    public partial class Projector : Behaviour
    {
        public Material material { get; set; }
        public float orthographicSize { get; set; } = 10f;
    }
}
