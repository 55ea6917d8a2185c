namespace DRATEREX.Base.EventAggregator
{
    /// <summary>
    /// Triggered when data fetch is started.
    /// </summary>
    public class OnDataFetchStartedEvent : DPBaseEventBase
    {

    }
}
