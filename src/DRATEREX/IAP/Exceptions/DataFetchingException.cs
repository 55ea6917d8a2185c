/*
 * Exception with a fixed message, for a failure while fetching a UI item.
 */
namespace DRATEREX.IAP.Exceptions
{
    using System;

    public class DataFetchingException : Exception
    {
        public DataFetchingException()
        {
        }

        public override string Message => "An error happened when fetching a UIItem element.";
    }
}
