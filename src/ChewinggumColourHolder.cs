/*
 * Dye pad: when a Chewinggum enters its trigger, it pushes its bone forward and back, bursts
 * tinted particles and gives the gum its current colour. The colour is set from outside through
 * SetColour, which also fades the pad's material tint. ChewinggumMachineColourer drives these
 * SetColour calls.
 */
using UnityEngine;
using DG.Tweening;

public class ChewinggumColourHolder : MonoBehaviour
{
    [SerializeField]
    private Transform bone;
    [SerializeField]
    private float movement = 0.2f;

    [SerializeField]
    private new Renderer renderer;

    public bool showTest;
    [SerializeField]
    private GameObject particles;

    private Color colour;
    private Vector3 boneStartPosition;
    
    #region Init
    void Awake()
    {
        // World-space rest point; each push moves out from here, and the completion callback snaps
        // the bone back to it exactly.
        boneStartPosition = bone.transform.position;
    }
    #endregion

    #region Events
    void AddColour(Chewinggum gum)
    {
        gum.AddColour(colour);
    }
    #endregion

    #region Internal
    void OnTriggerEnter(Collider col)
    {
        Chewinggum newGum = col.GetComponent<Chewinggum>();

        // While the bone is still tweening (about 0.4 s after a hit), a further gum passes through
        // with no colour, particles or sound.
        if (newGum && !DOTween.IsTweening(bone))
        {
            Sequence sequence = DOTween.Sequence();
            // The bone moves out by movement along its forward axis, e.g. 0.2 units in 0.2 s, then
            // back in another 0.2 s.
            sequence.Append(bone.DOMove(boneStartPosition + bone.transform.forward * movement, 0.2f));
            sequence.Append(bone.DOMove(boneStartPosition, 0.2f)
                .OnComplete(()=> bone.transform.position = boneStartPosition));
            sequence.Play();

            GameObject gameObject = Instantiate(particles.gameObject, particles.transform.position, particles.transform.rotation);
            foreach (ParticleSystem system in gameObject.GetComponentsInChildren<ParticleSystem>())
            {
                system.startColor = colour;
                system.Play();
            }
            // The particle copy is removed after 7 s whether or not it has finished playing.
            Destroy(gameObject, 7f);

            AddColour(newGum);
            ChewinggumSounds.Play("ImpactColourDye");
        }
    }
    #endregion

    #region Interface
    public void SetColour(Color newColour)
    {
        colour = newColour;
        renderer.material.DOColor(newColour, "_TintColor", 0.2f);
    }
    #endregion
}
