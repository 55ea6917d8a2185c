/*
 * Caches the server's cross-promotion JSON in a file under Application.persistentDataPath so a
 * later run without network can reuse it. Reading prefers the file over the in-memory copy, and
 * writing goes to the file first.
 */
using UnityEngine;
using System.IO;

namespace DRATEREX.CrossPromotion
{

    /// <summary>
    /// Static class that holds the backend data and methods to save it.
    /// </summary>
    public static class CPBackendData
    {
        private static string cpJsonData;

        /// <summary>
        /// Get or set the value of the Backend data.
        /// </summary>
        public static string CpJsonData
        {
            // Reads the file on every get, so a file left by an earlier run is returned even
            // before anything is set in this session.
            get
            {
                var path = Application.persistentDataPath + "/" + "CPBackendData" + ".json";

                if (File.Exists(path))
                {
                    cpJsonData = File.ReadAllText(path);
                }

                return cpJsonData;
            }
            set
            {
                // If the write throws, the field keeps its old value.
                WriteDataToFile(value);
                cpJsonData = value;  
            }
        }

        private static bool isLocalBackendData = false;

        /// <summary>
        /// Is the backendData value the Local Project default value or the remote value.
        /// </summary>
        public static bool IsLocalBackendData
        {
            get { return isLocalBackendData; }
            set { isLocalBackendData = value; }
        }
        
        /// <summary>
        /// Writes the string data to file to use it later if the game doesn't have network.
        /// </summary>
        /// <param name="jsonString">String with Backend data</param>
        public static void WriteDataToFile(string jsonString)
        {
            // This path must stay equal to the one built in the getter.
            var path = Application.persistentDataPath + "/" + "CPBackendData" + ".json";

            Debug.Log("AssetPath:" + path);
            
            File.WriteAllText(path, jsonString);
        }
    }
}
