/// <summary>
/// The decorating arm's states.
/// </summary>
public enum ChocolateMachineArmState
{
    Idle,
    Dragged,
    DraggedSnaped,
    Snapped,
    Customising,
    MoveBack,
    Disabled,
}
