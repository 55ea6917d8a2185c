/// <summary>
/// The chocolate's colours, one per colour picker; the value indexes the arm's splashes and the colouring head's particles.
/// </summary>
public enum ChocolateColour
{
    Milk,
    Dark,
    White,
}
