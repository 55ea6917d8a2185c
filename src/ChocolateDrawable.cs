/// <summary>
/// Holds a pixel byte array with its width and height, stored unchecked.
/// </summary>
public class ChocolateDrawable
{
	public byte[] pixels;

	public int width;

	public int height;

	public ChocolateDrawable(byte[] _pixels, int _width, int _height)
	{
		pixels = _pixels;
		width = _width;
		height = _height;
	}
}
