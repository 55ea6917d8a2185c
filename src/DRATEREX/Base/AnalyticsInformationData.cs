/*
 * Serializable analytics settings holding a flag and a key for each provider; unlike the other
 * module records, it does not extend ModuleInformationData.
 */
using System;

namespace DRATEREX.Base
{
    [Serializable]
    public class AnalyticsInformationData
    {
        public bool enabled;
        public bool flurryEnabled;

        public bool localyticsEnabled;
        public bool localyticPushNotificationEnabled;

        public string keyFlurry;
        public string keyLocalytics;
    }
}
