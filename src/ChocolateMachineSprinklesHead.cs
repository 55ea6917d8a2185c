/*
 * Handles the sprinkle head. While the arm is dragged, accumulated mouse movement triggers bursts
 * that stamp a random sprinkle image onto the chocolate's texture where a ray from the nozzle hits
 * it. SetSprinkler takes a particle template and sprinkle drawables, rebuilds the nozzle's
 * particle system and readies the head. Enable and Disable only toggle that system's emission.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ChocolateMachineSprinklesHead : ChocolateMachineHead {
    [SerializeField] private int numberParticlesToEmit;
    [SerializeField] private float distanceToSprinkle = 0.3f;
    [SerializeField] private Transform particlesTransform;

    private ParticleSystem particles;
    private List<ChocolateDrawable> sprinkles;
    /// <summary>
    /// Mouse travel since the last burst. It keeps growing while the head is out of range or not
    /// ready.
    /// </summary>
    private float moveDistance;
    private float timeDiff = 0.5f;

    #region Unity Callbacks
    #endregion

    #region Implemented Methods
    public override void Enable()
    {
        base.Enable();

        // particles stays null until the first SetSprinkler call, hence the check.
        if (particles)
        {
            particles.enableEmission = true;
        }
    }

    public override void Disable()
    {
        base.Disable();

        if (particles)
        {
            particles.enableEmission = false;
        }
    }

    protected override void OnDragging()
    {
        base.OnDragging();

        moveDistance += machineArm.GetMouseMoveDistance();

        // Example: with distanceToSprinkle 0.3, moves of 0.2 then 0.15 reach 0.35, which fires one
        // burst and resets the total to zero.
        if (isInChocolateRange && moveDistance > distanceToSprinkle && isReady)
        {
            moveDistance = 0;
            Ray ray = new Ray(particlesTransform.position, MyTransform.forward);
            RaycastHit hit;
           
            // The ray starts at the nozzle, follows the head's forward axis up to 50 units and
            // hits only layers in chocolateMask. hit.textureCoord gives the spot where the
            // sprinkle lands. Particles are emitted even on a miss.
            if (Physics.Raycast(ray, out hit, 50, chocolateMask.value))
            {
                ChocolateDrawable sprinkle = sprinkles[Random.Range(0, sprinkles.Count)];
                chocolateCustomizationHolder.AddSprinkle(hit.textureCoord, sprinkle.pixels, sprinkle.width, sprinkle.height);
            }
            particles.Emit(numberParticlesToEmit);
        }
    }
    #endregion

    #region Custom Methods
    public void SetSprinkler(ParticleSystem particleSystem, List<ChocolateDrawable> newSprinkles)
    {
        // Any particle system already under the nozzle is destroyed, so repeated calls leave just
        // the new copy.
        ParticleSystem particles = particlesTransform.GetComponentInChildren<ParticleSystem>();

        if (particles)
        {
            Destroy(particles.gameObject);
        }

        GameObject copyEffectGo = Instantiate(particleSystem.gameObject, particlesTransform.position, particlesTransform.rotation);
        copyEffectGo.transform.parent = particlesTransform;
        this.particles = copyEffectGo.GetComponent<ParticleSystem>();
        sprinkles = newSprinkles;
        StartDripping();
        isReady = true;
    }
    #endregion
}
