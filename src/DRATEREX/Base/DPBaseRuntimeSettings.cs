/*
 * A MonoBehaviour holding one private DPBaseRuntimeCoreData field and no behaviour.
 */
using System;
using UnityEngine;

namespace DRATEREX.Base
{
    [Serializable]
    public class DPBaseRuntimeSettings : MonoBehaviour
    {
        private DPBaseRuntimeCoreData runtimeCoreData;
    }
}
