/*
 * Tells the running build's platform, plan and store data, read from the runtime settings' build
 * information: platform "iOS", or an Android plan naming its store (AndroidGoogle, AndroidAmazon).
 */
using DRATEREX.Base;
using DRATEREX.Deploy.Platforms;

namespace DRATEREX.Deploy.Runtime
{
    public static class BuildChecker
    {
        public static IPlatform GetPlatform()
        {
            var build = DPBase.Instance.RuntimeCoreData.buildInformationData;
            if (build.platform == "iOS") return new IOS();
            if (build.planName == "AndroidGoogle") return new Google();
            if (build.planName == "AndroidAmazon") return new Amazon();
            return new OtherPlatform();
        }

        public static string GetPlan() => DPBase.Instance.RuntimeCoreData.buildInformationData.planName;

        public static BuildData GetData() => new BuildData { Platform = GetPlatform(), Plan = GetPlan() };
    }

    public class BuildData
    {
        public IPlatform Platform;
        public string Plan;
        /// <summary>The Google Play licence key the store checks receipts with; the runtime settings hold none.</summary>
        public string GoogleLVLKey = string.Empty;
    }
}
