/*
 * Pushes any gum that touches this collider and is not busy away along the contact normal with an
 * impulse. It raises OnBumped before the push so that attached visuals can react. Enable and
 * Disable switch both the collider and the flag, so a disabled bumper neither collides nor pushes.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Collider))]
public class ChewinggumBumper : MonoBehaviour
{
    public delegate void BumpHandler(Chewinggum gum);
    public event BumpHandler OnBumped;

    public Transform MyTransform { get; private set; }

    private Collider collider;
    [SerializeField]
    private float force;
    private bool isEnabled = true;

    private void Awake()
    {
        MyTransform = GetComponent<Transform>();
        collider = GetComponent<Collider>();
    }


    public void Enable()
    {
        collider.enabled = true;
        isEnabled = true;
    }

    public void Disable()
    {
        collider.enabled = false;
        isEnabled = false;
    }


    private void OnCollisionEnter(Collision collision)
    {
        PushGum(collision);
    }

    /// <summary>
    /// Handling stay as well as enter keeps pushing a gum that rests against the bumper, once per
    /// physics step for as long as the contact lasts.
    /// </summary>
    private void OnCollisionStay(Collision collision)
    {
        PushGum(collision);
    }

    private void PushGum(Collision collision)
    {
        Chewinggum gum = collision.gameObject.GetComponent<Chewinggum>();
        // Busy gums are ignored, so they get no push and no OnBumped.
        if (isEnabled && gum && !gum.IsBusy())
        {

            if (OnBumped != null)
            {
                OnBumped(gum);
            }
            // The impulse size is force, and only the first contact point's normal is used.
            gum.MyRigidbody.AddForce(-collision.contacts[0].normal * force, ForceMode.Impulse);
        }
    }
}
