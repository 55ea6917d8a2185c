/*
 * Event payload carrying an exception; it can only be constructed from inside this assembly.
 */
using System;

namespace DRATEREX.IAP.Promises
{
	public class ExceptionEventArgs : EventArgs
    {
        internal ExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }
}
