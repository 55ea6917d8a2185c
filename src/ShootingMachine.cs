/*
 * Runs a draggable shooting machine. While its Drag component reports a drag, it checks the
 * nearest SplashTarget each frame. When that target is close enough horizontally, the machine
 * turns toward it and keeps the BulletShooter running; moving away or releasing stops the shooter.
 * Awake also starts the animation after a random delay and sets the propeller speed.
 */
using UnityEngine;
using ZenvoRix;

/// <summary>
/// Clicking any child in the scene view selects this object.
/// </summary>
[SelectionBase]
public class ShootingMachine : MonoBehaviour
{
    [SerializeField]
    private Propeller propeller;
    [SerializeField]
    private BulletShooter bulletShooter;
    [SerializeField]
    private float propellerSpeed = 1;
   
    [SerializeField]
    private float rotationSpeed = 5;
    /// <summary>
    /// Compared with a squared distance, so the default of 4 means within 2 units.
    /// </summary>
    [SerializeField]
    private float minSqrDistanceToShoot = 4;

    private bool isDragged;
    /// <summary>
    /// Tracks whether this machine started the shooter, so that start and stop are each called once
    /// per switch.
    /// </summary>
    private bool isShooting;
    [SerializeField]
    private new Animation animation;

    private Transform _transform;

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
        // The random 0 to 1.5 second delay keeps several machines from animating in step.
        Invoke("StartAnimation", Random.Range(0, 1.5f));
        AddDragEvents();
        propeller.SetRotationSpeed(propellerSpeed);
    }

    private void OnDestroy()
    {
        RemoveDragEvents();
    }

  
    // Update is called once per frame
    void Update()
    {
        if (isDragged)
        {
          
            DraggingUpdate();
        }
        else
        {
       
            if (isShooting)
            {
                bulletShooter.StopShooting();
                isShooting = false;
            }
        }
    }

    void AddDragEvents()
    {
        // Needs a DPDrag component on the same object; the handlers are removed again in OnDestroy.
        GetComponent<DPDrag>().OnDragStart += OnDragStart;
        GetComponent<DPDrag>().OnDragStop += OnDragEnd;
    }

    void RemoveDragEvents()
    {
        GetComponent<DPDrag>().OnDragStart -= OnDragStart;
        GetComponent<DPDrag>().OnDragStop -= OnDragEnd;
    }

    private void OnDragStart(DPDrag drag)
    {
        isDragged = true;
    }

    private void OnDragEnd(DPDrag drag)
    {
        isDragged = false;
    }
  
    private void StartAnimation()
    {
        animation.Play();
    }

    private void DraggingUpdate()
    {
        Vector3 direction = SplashTarget.GetClosest(MyTransform.position).MyTransform.position - MyTransform.position;
        // Flattening to the horizontal plane makes the distance test ignore height and makes the
        // turn a pure yaw.
        direction.y = 0;
        if(direction.sqrMagnitude < minSqrDistanceToShoot)
        {
       
            if(!isShooting)
            {
             
                bulletShooter.StartShooting();
                isShooting = true;
            }
            Vector3 targetRotation = Quaternion.LookRotation(direction).eulerAngles;
            // Each frame the slerp covers a fraction Time.deltaTime * rotationSpeed of the
            // remaining angle, the short way round: at 60 fps and speed 5 that is about 0.083.
            Vector3 currentRotation = Quaternion.Slerp(MyTransform.rotation, Quaternion.Euler(targetRotation), Time.deltaTime * rotationSpeed).eulerAngles;

            MyTransform.rotation = Quaternion.Euler(currentRotation);
        }
        else if(isShooting)
        {
            bulletShooter.StopShooting();
            isShooting = false;
        }
    }
}
