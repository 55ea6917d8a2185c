/// <summary>
/// The shape moulds; each indexes its mesh, texture and head model. none, the empty mould, comes last.
/// </summary>
public enum ChocolateShape
{
    Heart,
    Star,
    none,
}
