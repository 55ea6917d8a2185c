/*
 * The stages of a web request under DPBaseWWWRequest. A request that fails still ends as Completed; its
 * WWW object then holds the error.
 */
namespace DRATEREX.Base.WWWSupport.Services
{
    public enum DPBaseWWWRequestState
    {
        NotStarted,
        InProgress,
        Completed,
        Stopped
    }
}
