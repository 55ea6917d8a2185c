namespace DRATEREX.CrossPromotion
{
    /// <summary>
    /// A cross-promotion part that is set up by an explicit Initialize call rather than by its own Awake.
    /// </summary>
    public interface IInitializable
    {
        void Initialize();
    }
}
