/*
 * A module's entry point for DPBase. DPBaseModuleProxyManager creates one instance of every implementer
 * by reflection (a public parameterless constructor is needed) and keeps those whose key is enabled in
 * the runtime data. A module reports back by publishing OnModuleInitializedEvent with its key.
 */
namespace DRATEREX.Base
{
    public interface IDPBaseModuleProxy
    {
        string GetModuleKey();

        bool IsModuleOnScreen();

        void LoadAndInitializeModule();
    }
}
