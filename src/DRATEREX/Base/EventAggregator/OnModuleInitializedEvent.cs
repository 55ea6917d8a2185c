/// <summary>
/// Event que se activa para cada modulo con un parametro con el nombre el modulo.
/// </summary>
namespace DRATEREX.Base.EventAggregator
{
    /// <summary>
    /// Adds no members; it only fixes DPBaseEventBase's payload type to string.
    /// </summary>
    public class OnModuleInitializedEvent : DPBaseEventBase<string> { }
}
