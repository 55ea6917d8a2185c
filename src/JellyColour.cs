/// <summary>
/// A jelly's colour: red, green or blue, or none for no colour.
/// </summary>
public enum JellyColour
{
    none,
    red,
    green,
    blue
}
