// Stand-in for the Unity engine (UnityEngine): a texture's raw pixel data, RGBA32, four bytes a pixel.
namespace UnityEngine
{
    public partial class Texture2D
    {
        public byte[] GetRawTextureData()
        {
            var data = new byte[pixels.Length * 4];
            for (int i = 0; i < pixels.Length; i++)
            {
                Color32 c = pixels[i];
                data[i * 4] = c.r; data[i * 4 + 1] = c.g; data[i * 4 + 2] = c.b; data[i * 4 + 3] = c.a;
            }
            return data;
        }
    }
}
