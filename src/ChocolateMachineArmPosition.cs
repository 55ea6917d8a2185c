/// <summary>
/// Where the decorating arm stands on its rails around the chocolate.
/// </summary>
public enum ChocolateMachineArmPosition
{
    Middle,
    Top,
    Bottom,
    Left,
    Right,
}
