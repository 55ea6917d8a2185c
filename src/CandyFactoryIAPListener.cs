/*
 * Relays store callbacks from IIAPListener to static events and keeps static flags: IsSetup after
 * setup completes, IsOpening for the store UI state, and LastCloseTime for its last close.
 */
using System;
using DRATEREX.IAP;
using UnityEngine;

public class CandyFactoryIAPListener : IIAPListener
{
    public static bool IsSetup = false;
    public static bool IsOpening;
    public static float LastCloseTime = 0;
    
    // NO ID
    public static Action OnSetupCompleted;

    public static Action<bool> OnToggleStoreUI;

    /// <summary>
    /// STRING
    /// </summary>
    public static Action<string> OnItemBought;
    
    public void DoSetupCompleted()
    {
        IsSetup = true;
        if(OnSetupCompleted != null)
            OnSetupCompleted();
    }

    public void DoToggleStoreUI(bool isOpen)
    {
        IsOpening = isOpen;
        // Only closing records the time, taken from Time.time in seconds.
        if(!isOpen)
            LastCloseTime = Time.time;

        if(OnToggleStoreUI != null)
            OnToggleStoreUI(isOpen);            
    }

    public void DoItemBought(string ID)
    {
        if(OnItemBought != null)
            OnItemBought(ID);
    }
}
