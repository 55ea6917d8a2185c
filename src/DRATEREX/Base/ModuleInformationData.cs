/*
 * Abstract serializable base for module settings, holding the shared enable flag, version strings
 * and fetch arguments; each subclass supplies its key.
 */
using System;

namespace DRATEREX.Base
{
    [Serializable]
    public abstract class ModuleInformationData
    {
        public bool enabled;
        public string version;
        public string apiVersion;

        public string[] dataFetchingArguments;

        public abstract string ModuleKey { get; }
    }
}
