namespace DRATEREX.Deploy.Runtime
{
    /// <summary>
    /// What this build is, as the runtime settings' build information says.
    /// </summary>
    public static class BuildChecker
    {
        /// <summary>The build's plan: the store and platform it is made for, e.g. "AndroidGoogle".</summary>
        public static string GetPlan()
        {
            return DRATEREX.Base.DPBase.Instance.RuntimeCoreData.buildInformationData.planName;
        }
    }
}
