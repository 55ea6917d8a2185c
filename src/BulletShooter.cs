/*
 * Fires pooled bullets of one colour at the nearest SplashTarget at a fixed interval while
 * started. StartShooting and StopShooting run and halt the single coroutine enumerator built in
 * Awake.
 */
using System.Collections;
using UnityEngine;

public class BulletShooter : MonoBehaviour
{
    [SerializeField]
    private BulletColour bulletColour;
  
    [SerializeField]
    private float force = 500;
    [SerializeField]
    private float timeBetweenShots = 0.1f;
    private Transform _transform;

    private Vector3 currentDirection;
    private Bullet bulletToSpawn;
    private IEnumerator shoot;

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

    private void Awake()
    {
        shoot = Shooting();
    }

    private IEnumerator Shooting()
    {
        while (true)
        {
            // The direction is not normalized, so the force grows with distance: a target 2 units
            // away with force 500 receives 1000.
            currentDirection = SplashTarget.GetClosest(MyTransform.position).MyTransform.position - MyTransform.position;
            // A null result means the pool is exhausted; that shot is skipped but the wait still
            // applies.
            bulletToSpawn = Bullet.Spawn(transform.position, Quaternion.identity, bulletColour);
          
            if (bulletToSpawn != null)
            {
                bulletToSpawn.AddForce(currentDirection, force);
            }
            yield return new WaitForSeconds(timeBetweenShots);
        }
    }

    public void StartShooting()
    {
        StartCoroutine(shoot);
    }

    public void StopShooting()
    {
        StopCoroutine(shoot);
    }
}
