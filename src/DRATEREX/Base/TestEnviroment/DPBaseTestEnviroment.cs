/*
 * Stores shared run-time JSON text in a static field and raises a static event whenever it is
 * assigned, letting listeners react to new data.
 */
namespace DRATEREX.Base.TestEnviroment
{
    using System;

    public static class DPBaseTestEnviroment
    {
        public static event Action OnReceiveRunTimeJsonData;

        static string runTimeJsonData = string.Empty;
        public static string RunTimeJsonData
        {
            get
            {
                return runTimeJsonData;
            }
            set
            {
                runTimeJsonData = value;
                // Fires on every assignment, even when the new value equals the old one.
                if (OnReceiveRunTimeJsonData != null)
                    OnReceiveRunTimeJsonData();
            }
        }
    }
}
