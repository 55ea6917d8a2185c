/*
 * Plays every particle system under this object together as one splash, tinted by SetColor. The
 * array is filled in Start, so both calls need Start to have run.
 */
using UnityEngine;

public class SplashesControllInWinegum : MonoBehaviour 
{
    private ParticleSystem[] splashParticles;

    private Transform _transform;

    /// <summary>
    /// Looks up the Transform on first access and caches it.
    /// </summary>
    public Transform MyTransform
    {
        get { 

            if (_transform == null)
            {
                _transform = GetComponent<Transform>();
            }

            return _transform; 
        
        }
    }

    #region Custom Method

    void Start ()
    {
        splashParticles = GetComponentsInChildren<ParticleSystem>();	
    }

	public void Simulate ()
	{
	    foreach (ParticleSystem p in splashParticles)
	    {
	        p.Play();
	    }
	}

	public void SetColor (Color color)
	{
	    foreach (ParticleSystem p in splashParticles)
	    {
	        p.startColor = color;
	    }
	}

    #endregion
}
