/*
 * Exception signalling that backend data has not arrived, with a fixed message from an overridden
 * Message property.
 */
using System;

namespace DRATEREX.IAP.Overlay.UI.Exception
{
    public class BackendDataNotReceivedException : System.Exception
    {
        public BackendDataNotReceivedException()
        {
        }

        public override string Message
        {
            get { return "The backend data was not received. Operation forbidden."; }
        }
    }
}
