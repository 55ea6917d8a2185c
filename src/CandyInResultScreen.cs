/*
 * Drives one candy on the result screen. Initialize wires touch and drag events, shrinks the candy
 * and sets its layers. Update waits until the candy falls below the scale point, then grows it,
 * raises OnCandyOutOfPipe and enables dragging. While the candy is dragged, a camera ray through
 * it picks the animal underneath and toggles that animal's hold animation. On release, the candy
 * is either fed to that animal or thrown back into physics, and when the remote event setting is
 * on, a release over a basket flies the candy into it instead.
 */
using UnityEngine;
using System.Collections;
using ZenvoRix;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// Screen system/Feeding/FieldCandyFactory/Candy/Candy.prefab
/// </summary>
[RequireComponent(typeof(DPDragOnPlane))]
public class CandyInResultScreen : MonoBehaviour {

    public delegate void CandyEvent(CandyInResultScreen candy);
    public event CandyEvent OnCandyOnPanda;
    public event CandyEvent OnCandyEaten;
    public event CandyEvent OnCandyOutOfPipe;

    private DPRaycastReceiver touch;
    private DPDragOnPlane drag;
    private Collider thisCollider;
    private Rigidbody thisRigidbody;
    private CandyFactoryAnimal animal;
    private Candy candy;

    private Transform scalePoint;
    private bool isScaled = false;
    private bool isDetectScaleStart = false;

    public void Initialize() {
        touch = GetComponent<DPRaycastReceiver>();
        drag = GetComponent<DPDragOnPlane>();
        candy = GetComponent<Candy>();

        thisCollider = GetComponent<Collider>();
        thisRigidbody = GetComponent<Rigidbody>();

        touch.OnTouching += HandleOnTouching;
        drag.OnDragStart += HandleOnDragStart;
        drag.OnDragStop += HandleOnDragStop;

        AddParticleScaleHelper();

        originalScale = transform.localScale;
        // 0.7 * 0.4 = 0.28 of unit scale, whatever the prefab scale is. The originalScale captured
        // just above is what ScaleUp later halves, so a prefab scale of 1 grows back to 0.5.
        transform.localScale = Vector3.one * 0.7f * 0.4f;

        // GetComponentsInChildren includes the root, so every object is first set to Default, and
        // then the root alone is moved to the Candy layer.
        foreach (Transform childTransform in GetComponentsInChildren<Transform>()) {
            childTransform.gameObject.layer = LayerMask.NameToLayer("Default");
        }
        gameObject.layer = LayerMask.NameToLayer("Candy");
    }

    void Update() {
        if (isDetectScaleStart && !isScaled) {
            // Nothing happens until StartDetectScale has been called. The candy must then fall
            // below the point's world y, and isScaled makes this fire only once.
            if (MyTransform.position.y < scalePoint.position.y) {
                ScaleUp();
                if (OnCandyOutOfPipe != null) {
                    OnCandyOutOfPipe(this);
                }
                isScaled = true;
            }
           
        }
    }
    private void AddParticleScaleHelper() {
        // i realized, my own ChewingumTrail-Script is the only way to prevent detachment of candies and trails
        foreach (ChewinggumTrail chewingumTrail in GetComponentsInChildren<ChewinggumTrail>()) {
            chewingumTrail.DisableTrailOffset();
        }

        CandyEffectScaleHelper candyEffectScaleHelper = GetComponentInChildren<CandyEffectScaleHelper>();
        // Reuses a helper already in the hierarchy, otherwise adds one on the root. Either way,
        // its Initialize captures the pre-shrink scale as the baseline.
        if (candyEffectScaleHelper == null) {
            candyEffectScaleHelper = gameObject.AddComponent<CandyEffectScaleHelper>();
        }
        candyEffectScaleHelper.Initialize();
    }


    private void HandleOnDragStart(DPDrag drag) {
        // While dragged, the candy ignores gravity, acts as a trigger so it passes through other
        // colliders, and stays clamped to the plane bounds.
        thisRigidbody.useGravity = false;
        thisCollider.isTrigger = true;
        this.drag.clampIntoPlaneBounds = true;
    }

    private void HandleOnTouching(DPRaycastHit touch) {
        // Runs on each touch update. When the candy moves off one animal, that animal's hold
        // animation stops before the new animal under the candy starts its own.
        CandyFactoryAnimal animalUnderCandy = DoRaycastingToBody();

        if (animal != null && animal != animalUnderCandy) {
            animal.StopHoldCandyAni();
            animal = null;
        }

        // this should be last line, to ensure that animal events will be invoked at right order
        if (animalUnderCandy != null) {
            animal = animalUnderCandy;
            animal.PlayHoldCandyAni();
        }
    }

    private void HandleOnDragStop(DPDrag drag) {

        // On release, the candy is either handed to the animal currently under it, or gravity and
        // solid collisions are restored and it is thrown along the last touch movement.
        if (animal != null) {
            FeedAnimal();
        } else {
            thisCollider.isTrigger = false;
            thisRigidbody.useGravity = true;
            this.drag.clampIntoPlaneBounds = false;

            // add force on release
            this.AddForce(drag.currentTouch.deltaPosition);
            
        }

        // Runs after both branches, but does anything only when no animal is targeted.
        HandleHallowenCandyReleaseInBasket();
    }

    private void AddForce(Vector3 force) {
        // The force is the touch delta times 5, capped at a length of 1000. A delta of (300, 0, 0)
        // gives 1500, which is clamped to (1000, 0, 0).
        thisRigidbody.AddForce(Vector3.ClampMagnitude(force * 5, 1000));
    }

    private void OnTriggerEnter(Collider other) {
        if (other.GetComponent<CandyContainerLid>() != null) {
            Collider collider = GetComponent<Collider>();
            // Touching the lid switches this collider's material to Minimum bounce combine, so the
            // lower of the two bounciness values applies.
            collider.material.bounceCombine = PhysicMaterialCombine.Minimum;
        }
    }



    private CandyFactoryAnimal DoRaycastingToBody() {
        CandyFactoryAnimal hitAnimal = null;
        if (drag.currentTouch != null) {
            // The ray runs from the camera through the candy's own screen position, not the touch
            // position. It reaches at most 20 units and tests only the Animal layer.
            Ray ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(transform.position));
            RaycastHit hitInfo;
            if (Physics.Raycast(ray, out hitInfo, 20, 1 << LayerMask.NameToLayer("Animal"))) {
                hitAnimal = hitInfo.transform.GetComponent<CandyFactoryAnimal>();
                // A panda hit raises OnCandyOnPanda on each touch update while over it, but
                // returns null, so the panda never becomes the fed animal.
                if (hitAnimal == null && hitInfo.transform.GetComponent<PandaInFeedingScreen>() != null) {
                    if (OnCandyOnPanda != null) {
                        OnCandyOnPanda(this);
                    }
                }
            }
        }

        return hitAnimal;
    }

    private Transform DoRaycastingToBasket() {
        // Uses the same camera-through-candy ray as the animal check, but against the Basket
        // layer. It returns null when there is no current touch.
        if (drag.currentTouch != null) {
            Ray ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(transform.position));
            RaycastHit hitInfo;
            if (Physics.Raycast(ray, out hitInfo, 20, 1 << LayerMask.NameToLayer("Basket"))) {
                return hitInfo.transform;
            }
        }

        return null;
    }



    public void SetScalePoint(Transform point) {
        scalePoint = point;
    }

    public void StartDetectScale() {
        isDetectScaleStart = true;
    }

    private Transform _transform;
    public Transform MyTransform {
        get {
            if (_transform == null) {
                _transform = GetComponent<Transform>();
            }
            return _transform;
        }
    }

    private Vector3 originalScale;
    public void ScaleUp() {
        // Tweens to half the recorded scale over 0.5 s, and only when the tween completes is
        // dragging enabled and clamped to the screen.
        MyTransform.DOScale(originalScale.x * 0.5f, 0.5f).OnComplete(() =>
        {
            drag.clampIntoScreen = true;
            drag.Enable();
        });
    }




    private void FeedAnimal() {
        // Disabling the collider first stops further physics contacts while the eating animation
        // runs.
        thisCollider.enabled = false;

        EatReactionHelper eatReactionHelper = new EatReactionHelper();
        animal.PlayStartEatingAni(eatReactionHelper.GetEatReaction(candy), candy.GetColor());

        // The candy shrinks to zero in 0.3 s, and DestroyCandy then raises OnCandyEaten before
        // destroying the object.
        candy.MyTransform.DOScale(Vector3.zero, 0.3f).OnComplete(DestroyCandy);
    }

    private void DestroyCandy() {
        if (OnCandyEaten != null) {
            OnCandyEaten(this);
        }
        Destroy(gameObject);
    }


    private void HandleHallowenCandyReleaseInBasket() {
        // The basket path runs only when the remote setting enables the event and the candy was
        // not fed to an animal.
        if (DPRemoteSettings.IsHalloweenEventEnabled && this.animal == null) {
            Transform basket = DoRaycastingToBasket();
            if (basket != null) {
                // The basket's owning animal is found through its parents, and both the flight and
                // the completion coroutine call into it.
                CandyFactoryAnimal animal = basket.GetComponentInParent<CandyFactoryAnimal>();
                FlyToBasket(basket, animal);
            }
        }
    }

    private void FlyToBasket(Transform basket, CandyFactoryAnimal animal) {

        float upDuration = 0.3f;
        float downDuration = 0.15f;
        float scaleDuration = upDuration + downDuration;
        // 0.3 s up plus 0.15 s down gives a 0.45 s flight, while the shrink lasts 0.75 s, so it
        // continues 0.3 s after landing.
        float delete = scaleDuration + 0.3f;

        Rigidbody rigidbody = transform.GetComponent<Rigidbody>();
        // Kinematic so physics does not move the candy during the tween. Reparenting to the
        // basket's parent places the flight in that local space, ending at its origin.
        rigidbody.isKinematic = true;
        transform.SetParent(basket.parent);

        Vector3 start = transform.localPosition;
        Vector3 end = Vector3.zero;

        // The midpoint is lifted 0.6 units to make an arc. A start of (2, 0, 0) gives midUp (1,
        // 0.6, 0).
        Vector3 midUp = (start + end) * 0.5f + Vector3.up * 0.6f;
        Vector3 midDown = (start + end) * 0.75f + Vector3.up * 0.35f;

        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOLocalMove(midUp, upDuration));
        seq.Append(transform.DOLocalMove(end, downDuration));

        seq.OnComplete(() =>
        {
            OnFlyToBasketComplete(basket, animal);
        });
        seq.Play();

        transform.DOScale(Vector3.zero, delete);

    }

    private ParticleSystem GetFlyBasketParticle(Transform basket) {
        // The effect is looked up by child name under the basket on every call, for both play and
        // stop.
        string flyBasketEffectName = "force field";
        Transform child = basket.Find(flyBasketEffectName);
        return child.GetComponent<ParticleSystem>();
    }

    private void OnFlyToBasketComplete(Transform basket, CandyFactoryAnimal animal) {
        StartCoroutine(DoOnFlyToBasketComplete(basket, animal));
    }

    private IEnumerator DoOnFlyToBasketComplete(Transform basket, CandyFactoryAnimal animal) {
        //
        // lets the animal play the animation
        // and plays the particle effect

        animal.PlayCandyFlyBasket();
        PlayFlyBasketParticle(basket);

        // The coroutine runs on this candy, so the particle is stopped before the candy is
        // destroyed.
        yield return new WaitForSeconds(1.2f);

        StopFlyBasketParticle(basket);

        // destroy the candy;
        DestroyCandy();

        // Destroy takes effect at the end of the frame, so this line still runs after
        // DestroyCandy.
        animal.IsGetCandyIntoBasketFinish = true;
    }

    private void PlayFlyBasketParticle(Transform basket) {
        ParticleSystem ps = GetFlyBasketParticle(basket);
        ps.Play();
    }

    private void StopFlyBasketParticle(Transform basket) {
        ParticleSystem ps = GetFlyBasketParticle(basket);
        ps.Stop();
    }

}
