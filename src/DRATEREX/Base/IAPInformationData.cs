/*
 * Serializable in-app purchase settings that add only the DPIAP module key.
 */
using System;

namespace DRATEREX.Base
{
  [Serializable]
  public class IAPInformationData : ModuleInformationData
  {
    public override string ModuleKey
    {
      get { return DPBaseModuleKeys.DPIAP; }
    }
  }
}
