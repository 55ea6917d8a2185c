/*
 * Parameterless event that DPBase subscribes to in order to start the data fetch again.
 */
using UnityEngine.Events;

namespace DRATEREX.Base.EventAggregator
{
    public class OnDataReFetchRequestedEvent : DPBaseEventBase
    {
    }
}
