namespace DRATEREX.Base.EventAggregator
{
    /// <summary>
    /// Triggered when test mode is toggled on and off via code.
    /// </summary>
    public class OnTestModeToggledEvent : DPBaseEventBase<bool>
    {

    }
}
