/*
 * A serializable record of strings describing one build, with no logic; every field defaults to
 * null.
 */
using System;

namespace DRATEREX.Base
{
    [Serializable]
    public class BuildInformationData
    {
        public string commitID;
        public string platform;

        public string planName;

        public string bundleIdentifier;
        public string bundleVersion;
        public string bundleVersionCode;
        public string unityVerison;
    }
}
