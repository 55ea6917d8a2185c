// Stand-in for the Unity engine's texture loading (UnityEngine.Texture2D.LoadImage with its readable flag):
// as LoadImage; the flag only frees the pixels' CPU copy in the engine.
namespace UnityEngine
{
    public partial class Texture2D
    {
        public bool LoadImage(byte[] data, bool markNonReadable) => LoadImage(data);
    }
}
