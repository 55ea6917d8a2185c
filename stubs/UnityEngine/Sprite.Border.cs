// Stand-in for the Unity engine (Sprite.border): a sprite's nine-slice borders in pixels (left, bottom,
// right, top), kept as given.
namespace UnityEngine
{
    public partial class Sprite
    {
        public Vector4 border { get; set; }
    }
}
