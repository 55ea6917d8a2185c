/*
 * Exception with a fixed message, thrown when IAP.Initialize runs a second time.
 */
namespace DRATEREX.IAP.Exceptions
{
    using System;

    public class IAPInitializedException : Exception
    {
        public IAPInitializedException()
        {

        }

        public override string Message => "IAP was already initialized.";
    }
}
