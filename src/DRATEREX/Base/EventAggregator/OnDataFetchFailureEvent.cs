namespace DRATEREX.Base.EventAggregator
{
    /// <summary>
    /// Triggered when data fetch failed.
    /// </summary>
    public class OnDataFetchFailureEvent : DPBaseEventBase
    {

    }
}
