/// <summary>The shape of a wine gum's visual (ShapeObject).</summary>
public enum WinegumShape
{
    Cube,
    Heart
}
