/// <summary>
/// The pattern roll's patterns; each indexes its picker, model and texture. None, the empty roll, comes last.
/// </summary>
public enum ChocolatePattern
{
    Stripes,
    Dots,
    None,
}
