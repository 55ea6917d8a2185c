/*
 * On a left click, fires a red pooled bullet from this object toward whatever the mouse ray hits,
 * and draws the ray in the scene view each frame.
 */
using UnityEngine;

public class BulletSpawner : MonoBehaviour
{
    [SerializeField]
    private float force;

    private void Update()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        Debug.DrawLine(ray.origin, ray.origin + ray.direction * 20, Color.green);
        if (Input.GetMouseButtonDown(0) && Physics.Raycast(ray, out hit, Mathf.Infinity))
        {
            // Normalized, so the push equals force at any distance.
            Vector3 direction = (hit.point - transform.position).normalized;
           
            Bullet bullet = Bullet.Spawn(transform.position, Quaternion.identity, BulletColour.Red);
          
            if (bullet != null)
            {
                bullet.AddForce(direction, force);
            }
        }
    }
}
