/*
 * Pools paint pellets in a static list. Each Bullet registers in Awake and deactivates in Start,
 * Spawn reuses the first inactive one, and Disappear returns it to the pool after spawning a
 * splash in its colour. AddForce launches a pellet and schedules Disappear two seconds later, and
 * hitting a SplashTarget triggers it at once. The colour set at spawn picks both the splash effect
 * and the texture handed to targets.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Bullet : MonoBehaviour
{
  
    [SerializeField]
    private GameObject greenSplashParticleSystem;
    [SerializeField]
    private GameObject redSplashParticleSystem;
    [SerializeField]
    private GameObject blueSplashParticleSystem;
    /// <summary>
    /// Shared by every Bullet; only objects whose Awake runs join the pool.
    /// </summary>
    private static List<Bullet> bullets;
    private Vector3 startScale;
   
    private Rigidbody _rigidbody;
    private Transform _transform;


    [SerializeField]
    private Texture2D redTexture;
    [SerializeField]
    private Texture2D blueTexture;
    [SerializeField]
    private Texture2D greenTexture;
    private BulletColour bulletColour;
    private Rigidbody MyRigidbody
    {
        get
        {
            if (_rigidbody == null)
            {
                _rigidbody = GetComponent<Rigidbody>();
            }
            return _rigidbody;
        }
    }
    private Transform MyTransform
    {
        get
        {
            if (_transform == null)
            {
                _transform = GetComponent<Transform>();
            }
            return _transform;
        }
    }

    private Vector3 hitPosition;
    /// <summary>
    /// Returns null when every pooled bullet is active, so callers must check; the pool never
    /// grows.
    /// </summary>
    public static Bullet Spawn(Vector3 position, Quaternion rotation, BulletColour colour)
    {
        foreach (Bullet bullet in bullets)
        {
            if (!bullet.gameObject.activeSelf)
            {
                bullet.transform.position = position;
                bullet.transform.rotation = rotation;
                bullet.SetColour(colour);
                // Activated last, after position and colour are set, so the bullet appears already
                // in place.
                bullet.gameObject.SetActive(true);
         
                return bullet;
            }
        }
        return null;
    }

    public void AddForce(Vector3 direction, float force)
    {
        MyRigidbody.AddForce(direction * force);
        // Each call queues another Disappear; Disappear cancels every pending one.
        Invoke("Disappear", 2);
    }

    public void SetColour(BulletColour colour)
    {
        bulletColour = colour;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.GetComponent<SplashTarget>() != null)
        {
            // The target's pivot position is stored, not the contact point, and it later sets the
            // splash's facing.
            hitPosition = collision.gameObject.transform.position;
            Disappear();
        }
    }

    void Awake()
    {
        if (bullets == null)
        {
            bullets = new List<Bullet>();
        }
        bullets.Add(this);
        
        startScale = MyTransform.localScale;
    }
    private void OnDestroy()
    {
        bullets.Remove(this);
    }
    private void Start()
    {
        // Runs after Awake has registered the object, so pool members begin inactive.
        gameObject.SetActive(false);
    }
    private void Disappear()
    {
        // Clears the pending two-second timer when a hit ends the flight early.
        CancelInvoke("Disappear");

        GameObject splash;

        if (bulletColour == BulletColour.Red)
        {
            splash = redSplashParticleSystem;
        }
        else if (bulletColour == BulletColour.Green)
        {
            splash = greenSplashParticleSystem;
        }
        else
        {
            // Every colour other than Red and Green falls back to blue.
            splash = blueSplashParticleSystem;
        }

        // After a timeout without a hit, hitPosition still holds the last target hit, or zero if
        // none, so the splash faces that point.
        GameObject newParticle = Instantiate(splash, MyTransform.position, Quaternion.LookRotation(hitPosition - MyTransform.position));
        newParticle.GetComponent<ParticleSystem>().Play();
        Destroy(newParticle, 2);
        // Velocity is cleared so that a reused bullet carries no old motion into its next launch.
        MyRigidbody.velocity = Vector3.zero;
        gameObject.SetActive(false);
      
    }

    /// <summary>
    /// Uses the same colour mapping as Disappear, with blue as the fallback.
    /// </summary>
    public Texture2D GetSplashTexture()
    {
        Texture2D currentTexture;

        if (bulletColour == BulletColour.Red)
        {
            currentTexture = redTexture;
        }
        else if (bulletColour == BulletColour.Green)
        {
            currentTexture = greenTexture;
        }
        else
        {
            currentTexture = blueTexture;
        }

        return currentTexture;
    }
}
