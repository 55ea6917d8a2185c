/*
 * The platforms a build is made for, as the build's runtime settings name them.
 */
namespace DRATEREX.Deploy.Platforms
{
    public interface IPlatform
    {
    }

    public class IOS : IPlatform
    {
    }

    public class Google : IPlatform
    {
    }

    public class Amazon : IPlatform
    {
    }

    /// <summary>Any other build (a desktop one, another Android store): no store is known for it.</summary>
    public class OtherPlatform : IPlatform
    {
    }
}
