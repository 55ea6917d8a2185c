/*
 * Implements IEncryptDataClient with members that each log a replacement notice and then throw
 * NotImplementedException. Setting, reading, checking or deleting any key through this type
 * therefore always ends in an exception, and GetString never returns its defaultValue.
 */
using System;

namespace DRATEREX.IAP.Base
{
    public class DefaultEncryptDataClient : IEncryptDataClient
    {
        public void SetString(string key, string value)
        {
            Logger.Log("You should replace this dummy client with yours");
            throw new NotImplementedException();
        }

        public string GetString(string key, string defaultValue = "")
        {
            Logger.Log("You should replace this dummy client with yours");
            throw new NotImplementedException();
        }

        public bool HasKey(string key)
        {
            Logger.Log("You should replace this dummy client with yours");
            throw new NotImplementedException();
        }

        public void DeleteKey(string key)
        {
            Logger.Log("You should replace this dummy client with yours");
            throw new NotImplementedException();
        }
    }
}
