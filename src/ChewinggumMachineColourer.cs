/*
 * Colour machine: each button press while sleeping advances to the next serialized colour and
 * shows it on an indicator and a particle burst. When a gum enters, the wall and floor colliders
 * switch on and the gum joins the gravitation area. The five colour holders then go white and
 * light up in the chosen colour from the middle outward. Exit switches the colliders off and
 * removes the gum from the area.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using ZenvoRix;

public class ChewinggumMachineColourer : ChewinggumMachine
{
    [SerializeField]
    private ChewinggumColourHolder[] colourHolders;
    [SerializeField]
    private ParticleSystem particles;
    [SerializeField]
    private Renderer colourIndicator;
    [SerializeField]
    private Color[] colours;
    [SerializeField]
    private Transform wallAndFloor;
    [SerializeField]
    private ChewinggumGravitationArea gravity;

    private int counter;

    #region Init
    protected override void Awake()
    {
        base.Awake();
        // Runs the press logic once at start so the indicator shows a colour; if the machine is
        // sleeping here, the index moves from 0 to 1.
        OnTouchButton(null);
    }
    #endregion

    #region Events
    public override void OnTouchButton(DPRaycastHit rayHit)
    {
        base.OnTouchButton(rayHit);

        if (state == State.sleeping)
        {
            counter++;
            // Wraps the index, e.g. with 4 colours the index goes from 3 to 0.
            if (counter >= colours.Length)
            {
                counter = 0;
            }

            colourIndicator.material.DOColor(colours[counter], "_TintColor", 0.2f);

            // The colour is set on the template before copying, so the instance inherits it.
            particles.startColor = colours[counter];
            GameObject gameObject = Instantiate(particles.gameObject, particles.transform.position, particles.transform.rotation);
            gameObject.GetComponent<ParticleSystem>().Play();
            // Each burst lives for three particle lifetimes.
            Destroy(gameObject, particles.startLifetime * 3f);
        }
    }
    #endregion

    #region Internal
    IEnumerator SetColour()
    {
        foreach (ChewinggumColourHolder holder in colourHolders)
        {
            holder.SetColour(Color.white);
        }

        // Holders stay white for 3 s; then index 2 lights, then 1 and 3, then 0 and 4, 0.2 s
        // apart, so at least five holders are expected.
        yield return new WaitForSeconds(3f);

        colourHolders[2].SetColour(colours[counter]);

        yield return new WaitForSeconds(0.2f);

        colourHolders[1].SetColour(colours[counter]);
        colourHolders[3].SetColour(colours[counter]);

        yield return new WaitForSeconds(0.2f);

        colourHolders[0].SetColour(colours[counter]);
        colourHolders[4].SetColour(colours[counter]);
    }
    #endregion

    #region Interface
    public override void EnterMachine(Candy newGum)
    {
        base.EnterMachine(newGum);
        EnableColliders(true);
        StartCoroutine(SetColour());
        gravity.AddGumToTheArea(newGum.MyRigidbody);
        ChewinggumSounds.Play("ColourMachineStartup");
    }

    public override void ExitMachine()
    {
        base.ExitMachine();
        EnableColliders(false);
        gravity.RemoveGumFromTheArea(candyInside.MyRigidbody);
        ChewinggumSounds.Play("ColourMachineCloseup");

    }
    #endregion

    #region Internal
    void EnableColliders(bool enable)
    {
        // Colliders are gathered afresh on each call, so every child under wallAndFloor at that
        // moment is affected.
        Collider[] colliders = wallAndFloor.GetComponentsInChildren<Collider>();
        foreach (Collider col in colliders)
        {
            col.enabled = enable;
        }
    }
    #endregion
}
