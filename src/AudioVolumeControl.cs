/*
 * Sets each attached AudioSource's volume to a global sound or music level multiplied by a
 * per-object fade factor and a per-object maximum. The static SetSoundVolume and SetMusicVolume
 * store the global level and push it to every registered instance. Instances register in Start and
 * unregister in OnDestroy, so an instance created later picks up the stored level when it starts.
 * Update moves the fade factor toward its target each frame and reapplies the volume. FadeIn and
 * FadeOut set the fade's speed and target, and FadeOut can destroy the GameObject once the fade
 * reaches zero.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class AudioVolumeControl : MonoBehaviour
{
	static private float soundVolume = 1f;
	static private float musicVolume = 1f;
	/// <summary>
	/// Created lazily because the static setters can run before any instance's Awake.
	/// </summary>
	static List<AudioVolumeControl> instances;
	public bool isMusic;
	public float maxVolume = 1f;

	float fadeTarget = 1f;
	/// <summary>
	/// Relative multiplier that fades move between 0 and 1; fadeSpeed is its signed change per
	/// second.
	/// </summary>
	float fadeVolume = 1f;
	float fadeSpeed;
	bool fading = false;
	bool destroyAfterFade = false;

	static void tryCreateInstanceList()
	{
		if( instances == null )
		{
			instances = new List<AudioVolumeControl>();
		}
	}
	
	void Awake()
	{
		tryCreateInstanceList();
	}
	
	void Start()
	{
		// Applying both stored levels here makes a newly started source match the current
		// settings; the setter that does not match isMusic does nothing.
		instances.Add( this );

		_setSoundVolume( soundVolume );
		_setMusicVolume( musicVolume );
	}

	void Update()
	{
		if( fading == true )
		{
			// The clamping below lands exactly on the target, so this check stops the fade on the
			// following frame.
			if( Mathf.Approximately( fadeVolume, fadeTarget ) == true )
			{
				fading = false;
				if( fadeSpeed < 0 && destroyAfterFade == true )
				{
					Destroy( gameObject );
				}
			}
			else
			{
				fadeVolume += fadeSpeed * Time.deltaTime;
				if( fadeSpeed > 0 )
				{
					// Example: at 0.95 with speed 0.5 and a 0.2 s frame the sum is 1.05, clamped
					// to 1.
					fadeVolume = Mathf.Min( fadeVolume, fadeTarget );
				}
				else
				{
					fadeVolume = Mathf.Max( fadeVolume, fadeTarget );
				}
				_setMusicVolume( musicVolume );
				_setSoundVolume( soundVolume );
			}
		}
	}

	void OnDestroy()
	{
		instances.Remove( this );
	}

	static public void SetSoundVolume( float v )
	{
		soundVolume = v;

		tryCreateInstanceList();
		instances.ForEach( ( vc ) => { vc._setSoundVolume( v ); } );
	}

	static public void SetMusicVolume( float v )
	{
		musicVolume = v;

		tryCreateInstanceList();
		instances.ForEach( ( vc ) => { vc._setMusicVolume( v ); } );
	}

	static public float getSoundVolume()
	{
		return soundVolume;
	}

	static public float getMusicVolume()
	{
		return musicVolume;
	}

	void _setSoundVolume( float v )
	{
		if( isMusic == false )
		{
			AudioSource audio = this.GetComponent<AudioSource>();
			if( audio != null )
			{
				// Example: sound level 0.8, fade 0.5 and max 1 give a volume of 0.4.
				audio.volume = v * fadeVolume * maxVolume;
			}
		}
	}

	void _setMusicVolume( float v )
	{
		if( isMusic == true )
		{
			AudioSource audio = this.GetComponent<AudioSource>();
			if( audio != null )
			{
				audio.volume = v * fadeVolume * maxVolume;
			}
		}
	}


	/// <summary>
	/// Slowly fade in the source over duration time.
	/// </summary>
	/// <param name="duration">The number of seconds it should take to reach max volume.</param>
	public void FadeIn( float duration )
	{
		// Zero duration would divide by zero, so the volume jumps straight to full.
		if( duration == 0 )
		{
			fading = false;
			SetRelativeVolume( 1 );
		}
		else
		{
			fadeVolume = 0;
			// Every fade-in restarts from silence, so the speed is 1/duration; for example, 2 s
			// gives 0.5 per second.
			fadeSpeed = (1 - fadeVolume) / duration;
			fadeTarget = 1;
			fading = true;
		}
	}

	public void FadeOut( float duration, bool destroyAfter = false )
	{
		if( duration == 0 )
		{
			fading = false;
			SetRelativeVolume( 0 );
			if( destroyAfter == true )
			{
				Destroy( gameObject );
			}
		}
		else
		{
			destroyAfterFade = destroyAfter;
			
			// The speed comes from the current factor, so the fade lasts the given duration from
			// any level; for example, 0.6 over 3 s gives -0.2 per second.
			fadeSpeed = -fadeVolume / duration;
			fadeTarget = 0;
			fading = true;
		}
	}

	/// <summary>
	/// An active fade keeps running and continues from this new value on the next Update.
	/// </summary>
	public void SetRelativeVolume( float v )
	{
		fadeVolume = v;

		_setMusicVolume( musicVolume );
		_setSoundVolume( soundVolume );
	}

	public float GetRelativeVolume()
	{
		return fadeVolume;
	}

}
