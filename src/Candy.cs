/*
 * Pooled candy: each instance registers with CandyManager in Awake, unregisters in OnDestroy, and
 * by default deactivates in Start so CandyManager.Spawn can reactivate it later. It also stores
 * taste, colour and the machine it is in, which BaseMachine sets through EnteredMachine and
 * LeftMachine.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[SelectionBase]
public class Candy : MonoBehaviour
{
    [SerializeField]
    private bool disableOnStart = true;

    private bool isInMachine;

    public bool IsInMachine
    {
        get { return isInMachine; }
        set { isInMachine = value; }
    }

    #region GETTERS

    /// <summary>
    /// Components are looked up on first access and then cached.
    /// </summary>
    private Transform _transform;
    public Transform MyTransform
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

    private Rigidbody _rigidbody;
    public Rigidbody MyRigidbody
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

    private Collider _collider;
    public Collider MyCollider
    {
        get
        {
            if (_collider == null)
            {
                _collider = GetComponent<Collider>();
            }

            return _collider;
        }
    }

    #endregion

    private TasteType taste;
    private Color color;

    public Vector3 sizeInFeedScreen;

    private BaseMachine currentMachine;

    protected virtual void Awake()
    {
        // Registration happens in Awake, before Start disables the object, so inactive pool
        // members are still listed.
        CandyManager.AddCandy(this);

        // Every candy starts with the Sweet taste.
        SetTaste(TasteType.Sweet);
    }

    protected virtual void Start()
    {
        if (disableOnStart)
        {
            gameObject.SetActive(false);
        }
    }

    protected virtual void OnDestroy()
    {
        CandyManager.RemoveCandy(this);
    }

    public virtual void DisablePhysics()
    {
        MyRigidbody.useGravity = false;
        // Kinematic with gravity off, the body moves only when its transform is set directly.
        MyRigidbody.isKinematic = true;
        MyRigidbody.velocity = Vector3.zero;
    }

    public virtual void EnablePhysics()
    {
        // Velocity is zeroed first so the candy does not resume earlier motion once it is dynamic
        // again.
        MyRigidbody.velocity = Vector3.zero;

        MyRigidbody.useGravity = true;
        MyRigidbody.isKinematic = false;
    }

    public virtual void EnteredMachine(BaseMachine machine)
    {
        currentMachine = machine;
    }

    public virtual void LeftMachine(BaseMachine machine)
    {
        // The argument is ignored; the current machine is cleared regardless.
        currentMachine = null;
    }

    public BaseMachine GetMachine()
    {
        return currentMachine;
    }

    public void SetTaste(TasteType newTaste)
    {
        taste = newTaste;
    }

    public TasteType GetTaste()
    {
        return taste;
    }

    public void SetColor(Color newColor)
    {
        color = newColor;
    }

    public Color GetColor()
    {
        return color;
    }
}
