// Stand-in for the store's receipt validation (Unity IAP, UnityEngine.Purchasing.Security). The keys a
// receipt is checked with are generated into a project from its store accounts; this project has none
// (the tangles hold no data), so the stand-in validator finds no receipt valid.
using System;

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public class CrossPlatformValidator
    {
        private readonly byte[] googlePublicKey;
        private readonly byte[] appleRootCert;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            this.googlePublicKey = googlePublicKey;
            this.appleRootCert = appleRootCert;
        }

        public IPurchaseReceipt[] Validate(string receipt) =>
            throw new IAPSecurityException("No store key to check the receipt with (Google " + googlePublicKey.Length + " bytes, Apple " + appleRootCert.Length + " bytes).");
    }

    public static class GooglePlayTangle
    {
        public static byte[] Data() => new byte[0];
    }

    public static class AppleTangle
    {
        public static byte[] Data() => new byte[0];
    }
}
