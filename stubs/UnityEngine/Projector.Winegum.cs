// Stand-in for the Unity engine (UnityEngine): the Projector (projected shadows). Nothing is drawn; it keeps
// its field of view.
namespace UnityEngine
{
    public partial class Projector : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
    }
}
