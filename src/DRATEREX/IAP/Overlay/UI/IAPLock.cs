/*
 * Gates purchases behind an age verification. OpenLock marks the lock open, asks the locker for a
 * verification and disables UI interaction. The result callback re-enables interaction, reports
 * success or failure to the listener, then marks the lock closed. UIView and IAPLockListener must
 * be set before OpenLock and cannot be changed while it is open.
 */
using DRATEREX.IAP.Overlay.UI.Exception;

namespace DRATEREX.IAP.Overlay.UI
{
    public class IAPLock
    {
        private readonly ILocker _locker;

		private bool _lockOpened;
        private IUIView _uiView;
        private IIAPLockListener _iapLockListener;

        public IAPLock(ILocker locker)
        {
            _locker = locker;
        }

        public IUIView UIView
        {
            set
            {
                if (!_lockOpened)
                {
                    _uiView = value;
                }
                else
                {
                    throw new LockedOpenException();
                }
            }
        }

        public IIAPLockListener IAPLockListener
        {
            set
            {
                if (!_lockOpened)
                {
                    _iapLockListener = value;
                }
                else
                {
                    throw new LockedOpenException();
                }
            }
        }

        public void OpenLock()
        {
			_lockOpened = true;
			_locker.OpenUnlockable(OnAgeVerificationResult);
			_uiView.DisableInteraction();
		}
        
		private void OnAgeVerificationResult(bool result)
		{
			if (result == false)
			{
				DoUnlockingFailed();
			}
			else
			{
				DoUnlockingSucceeded();
			}
		}

        public void DoUnlockingFailed()
        {
			_uiView.EnableInteraction();
            _iapLockListener.DoOnUnlockingFailed();
			// The flag is cleared only after the listener returns, so the listener cannot swap the
			// view or listener during its own callback.
			_lockOpened = false;
		}

		public void DoUnlockingSucceeded()
        {
			_uiView.EnableInteraction();
            _iapLockListener.DoOnUnlockingSucceeded();
			_lockOpened = false;
		}

		/// <summary>
		/// Re-enables interaction and closes the locker without calling the listener or changing
		/// _lockOpened.
		/// </summary>
		public void ForceClose()
		{
			_uiView.EnableInteraction();
			_locker.ForceClose();
		}
    }
}
