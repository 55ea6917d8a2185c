/// <summary>The patterns of the chewing-gum pattern machine; the value is the pattern's cell in the 3x2 particle atlas.</summary>
public enum ChewinggumPattern
{
    Stripes,
    Dots,
    Stars,
    Hearts,
    Zigzag,
    Flowers
}
