/*
 * The single Initialize call DPStarter makes, as on DPStarterBuildPlatformSpecification.
 */
namespace DRATEREX.Starter2
{
    public interface IDPStarterInitializable
    {
        void Initialize();
    }
}
