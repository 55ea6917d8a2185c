/*
 * Exception thrown by IAPLock when its view or listener is changed while the lock is open.
 */
using System;

namespace DRATEREX.IAP.Overlay.UI.Exception
{
    public class LockedOpenException : System.Exception
    {
        public LockedOpenException()
        {
        }

        public override string Message
        {
            get { return "Lock settings cannot be changed while opened."; }
        }
    }
}
