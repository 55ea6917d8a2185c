// EVENTOS BASE PARA LCA MAYORIA DE MODULOS
namespace DRATEREX.Base.EventAggregator 
{
    /// <summary>
    /// Each of these data events fixes its payload type to object, so subscribers must cast it.
    /// </summary>
    public class OnCPReceiveDataEvent : DPBaseEventBase<object> { }

    public class OnIAPReceiveDataEvent : DPBaseEventBase<object> { }

    public class OnInterstitialReceiveDataEvent : DPBaseEventBase<object> { }
}
