/*
 * Exception for a failed promise whose Message puts a fixed sentence in front of the stored error
 * text; the text is not passed to the base constructor.
 */
using System;

namespace DRATEREX.IAP.Promises
{
    public class PromiseException : Exception
    {
        private readonly string _error;
        
        public PromiseException(string error)
        {
            _error = error;
        }
        
        public override string Message
        {
            get { return "An error happened while running the Unity Promise : " + _error;}
        }
    }
}
