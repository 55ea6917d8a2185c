/*
 * Represents one sprinkle dispenser. Awake turns each sprinkle texture into a ChocolateDrawable.
 * When the machine's head enters range, the whole list and the particle template go to the
 * sprinkle head, emission starts, and a coroutine keeps the particles aimed at the head while it
 * stays in range. Leaving range stops emission and the looping sound. The dispenser scales up on
 * Enable, turns its child sprites toward the main camera each frame while enabled, and hides
 * itself when the container's door closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ChocolateUtilSprinkle : ChocolateUtil {
    [SerializeField] private Texture2D[] sprinkles;
    [SerializeField] private ParticleSystem particles;
    [SerializeField] private ChocolateSprinkleDoor door;

    private SpriteRenderer[] sprites;
    private List<ChocolateDrawable> sprinkleList;

    #region Unity Callbacks
    private void Awake()
    {
        sprinkleList = new List<ChocolateDrawable>();

        for (int i = 0; i < sprinkles.Length; i++)
        {
            ChocolateDrawable sprinkle = new ChocolateDrawable(sprinkles[i].GetRawTextureData(), sprinkles[i].width, sprinkles[i].height);
            sprinkleList.Add(sprinkle);
        }

        // Captured once, so sprites added later are not turned toward the camera.
        sprites = GetComponentsInChildren<SpriteRenderer>();
        door.OnDoorClosed += OnDoorClosed;
    }

    private void OnDestroy()
    {
        sprinkleList.Clear();
        sprinkleList = null;

        door.OnDoorClosed -= OnDoorClosed;
    }

    private void OnDoorClosed()
    {
        // Skipped while a tween on this transform is running, so a door closing during the Enable
        // scale-up does not cancel it.
        if(!DOTween.IsTweening(transform))
        {
            HideVisual();

        }
    }
    #endregion

    #region Custom Methods
    public void HideVisual()
    {
        // Hiding is an instant scale to zero. Enable tweens the scale back to full size over 0.3
        // s.
        transform.localScale = Vector3.zero;
    }

    #endregion

    #region Implemented Methods
    protected override void MachineEnteredInteractRange()
    {
        base.MachineEnteredInteractRange();

        (head as ChocolateMachineSprinklesHead).SetSprinkler(particles, sprinkleList);
        EnableParticles(true);
        StartCoroutine(RotateParticles());
        container.Interacted();
        ChocolateSounds.Play("SprinkleSuckLoop");
    }

    protected override void MachineExitInteractRange()
    {
        base.MachineExitInteractRange();
        EnableParticles(false);
        StopCoroutine(RotateParticles());
        container.Interacted();
        ChocolateSounds.Stop("SprinkleSuckLoop");
    }

    private void EnableParticles(bool enabled)
    {
        particles.enableEmission = enabled;
    }

    public override void Enable()
    {
        base.Enable();
        transform.DOScale(1, 0.3f);
    }

    public override void Disable()
    {
        base.Disable();
        EnableParticles(false);

        // Checked first, so disabling a dispenser that never played the loop sends no stop.
        if(ChocolateSounds.IsSoundPlaying("SprinkleSuckLoop"))
        {
            ChocolateSounds.Stop("SprinkleSuckLoop");
        }
    }

    private void LateUpdate()
    {
        if (isEnabled)
        {
            foreach (var item in sprites)
            {
                // Points each sprite's forward axis at the main camera.
                item.transform.forward = (Camera.main.transform.position - item.transform.position).normalized;
            }
        }
    }

    IEnumerator RotateParticles()
    {
        if (!particles.isPlaying)
        {
            particles.Play();
        }

        // The loop ends once isMachineInInteractRange turns false. Until then it re-aims the
        // emitter at the head at the end of each frame.
        while (isMachineInInteractRange)
        {
            particles.transform.rotation = Quaternion.LookRotation(head.MyTransform.position - transform.position);
            yield return new WaitForEndOfFrame();
        }
    }
    #endregion
}
