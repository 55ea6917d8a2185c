/// <summary>
/// The stamp moulds on the stamp gear, in the gear's order; each indexes its stamp holder. None, the empty mould, comes last.
/// </summary>
public enum ChocolateStamp
{
    Flower,
    Smile,
    None,
}
