/// <summary>
/// Four tastes, numbered 0 (Sweet) to 3 (Spicy) in declaration order.
/// </summary>
public enum TasteType
{
    Sweet,
    Sour,
    Cool,
    Spicy
}
