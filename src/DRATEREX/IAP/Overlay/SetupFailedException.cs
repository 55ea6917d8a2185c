/*
 * Carries the store base's initialization error code, so that Flow can report it to the client
 * when setup fails and a retry is scheduled.
 */
namespace DRATEREX.IAP.Overlay
{
    using DRATEREX.IAP.Base;

    using System;

    public class SetupFailedException : Exception
    {
        private readonly InitializeIAPBaseError _error;

        public SetupFailedException(InitializeIAPBaseError error)
        {
            _error = error;
        }

        public InitializeIAPBaseError Error => _error;

        public override string Message => $"IAP Base initialization failed with error {_error}";
    }
}
