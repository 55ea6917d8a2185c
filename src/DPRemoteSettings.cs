/*
 * Holds a Halloween-event flag that comes from Unity Remote Settings and is cached in PlayerPrefs
 * as 1 or 0. Initialize loads the cached value first, then replaces it with the remote value if
 * that key is already present. Otherwise it subscribes HandleRemoteUpdate, so that a later remote
 * update stores the value in both places.
 */
using UnityEngine;

public class DPRemoteSettings
{
    
    private const string HalloweenEventKey = "IsHalloweenEventEnabled";
	private static bool isHalloweenEventEnabled;
	public static bool IsHalloweenEventEnabled
	{
		get 
		{
			// Every read is logged.
			Debug.Log(typeof(DPRemoteSettings).Name + ": " + "isHalloweenEventEnabled is set to: " + isHalloweenEventEnabled);
			return isHalloweenEventEnabled;
		}
		set 
		{
			isHalloweenEventEnabled = value;
		}
	}

	/// <summary>
	/// Kept in a static field so repeated subscriptions reuse the same delegate instance.
	/// </summary>
	static RemoteSettings.UpdatedEventHandler _cachedOnRemoteUpdatedDelegate;

	public static void Initialize()
	{
		isHalloweenEventEnabled = GetBoolFromPlayerPrefs(HalloweenEventKey);

        if (RemoteSettings.HasKey(HalloweenEventKey))
        {
            isHalloweenEventEnabled = RemoteSettings.GetBool(HalloweenEventKey);
			SetBoolToPlayerPrefs(HalloweenEventKey, isHalloweenEventEnabled);
        }
		else
		{
            if (_cachedOnRemoteUpdatedDelegate == null)
                _cachedOnRemoteUpdatedDelegate = new RemoteSettings.UpdatedEventHandler(HandleRemoteUpdate);

            RemoteSettings.Updated += _cachedOnRemoteUpdatedDelegate;
		}
	}

	
	public static void HandleRemoteUpdate()
	{
		isHalloweenEventEnabled = RemoteSettings.GetBool(HalloweenEventKey);
		SetBoolToPlayerPrefs(HalloweenEventKey, isHalloweenEventEnabled);
	}


	static void SetBoolToPlayerPrefs(string key, bool state)
	{
		PlayerPrefs.SetInt(key, (state)? 1 : 0);
	}

	static bool GetBoolFromPlayerPrefs(string key)
	{
		// GetInt returns 0 for a missing key, so an absent cache reads as false, as does any value
		// other than 1.
		int state = PlayerPrefs.GetInt(key);

		if(state == 1)
			return true;
		
		return false;
	}
}
