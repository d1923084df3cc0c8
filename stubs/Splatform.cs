// Stand-in for the platform library Splatform: the types the plugin names. A sign-in service is
// not rebuilt, so no distribution platform is signed in (null).
namespace Splatform
{
    public struct PlatformUserID
    {
    }

    public interface IUser
    {
        PlatformUserID PlatformUserID { get; }
    }

    public interface IDistributionPlatform
    {
        IUser LocalUser { get; }
    }

    public static class PlatformManager
    {
        public static IDistributionPlatform DistributionPlatform => null;
    }
}
