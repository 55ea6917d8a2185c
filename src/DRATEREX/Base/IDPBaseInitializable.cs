namespace DRATEREX.Base
{
    /// <summary>
    /// A base utility that is set up by an explicit call rather than on creation.
    /// </summary>
    public interface IDPBaseInitializable
    {
        void Initialize();
    }
}
