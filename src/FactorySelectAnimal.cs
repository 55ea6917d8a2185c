/*
 * Places an animal on the selection screen at a given spawn point and makes it wave, with its own
 * greeting sound, when touched or told to. A null point hides the animal instead. Waving is
 * guarded by isReady: the flag turns false when a wave is requested, the wave plays after a random
 * delay of up to half a second, and the flag turns true again two seconds after the wave starts.
 */
using UnityEngine;
using ZenvoRix;

[RequireComponent(typeof(DPRaycastReceiver), typeof(SphereCollider))]
public class FactorySelectAnimal : MonoBehaviour {

    public enum AnimalType{
        Cat, Cow, Hippo, Monkey, Pig
    }

    [SerializeField]
    private AnimalType animalType;
    private Animator animator;
    private DPRaycastReceiver raycastReceiver;
    private bool isReady = true;

    /// <summary>
    /// The Animator is looked up on this object first, then in its children.
    /// </summary>
    public void Initialise(Transform point){
        if (point){
            transform.position = point.position;
            transform.rotation = point.rotation;
            animator = GetComponent<Animator>();
            if (animator == null){
                animator = GetComponentInChildren<Animator>();
            }
            raycastReceiver = GetComponent<DPRaycastReceiver>();
            raycastReceiver.OnTouch += OnTouch;
            gameObject.SetActive(true);
            // A random delay of up to one second staggers the start of each animal's idle
            // animation.
            Invoke("StartIdleAnimation", Random.Range(0, 1.0f));
        }else{
            gameObject.SetActive(false);
        }
    }

    void OnDestroy(){
        if (raycastReceiver){
            raycastReceiver.OnTouch -= OnTouch;
        }
    }

    void StartIdleAnimation(){
        animator.SetTrigger("Start");
    }

    void OnTouch(DPRaycastHit rayHit){
        Wave();
    }

    public void Wave(){
        // The call is ignored while a wave is pending or cooling down, and when no Animator was
        // found, such as when the animal was never given a point.
        if (animator && isReady){
            isReady = false;
            Invoke("ShowWave", Random.Range(0, 0.5f));
        }
    }

    void ShowWave(){
        animator.SetTrigger("Random");
        switch (animalType){

            case AnimalType.Cat:
                FactorySelectSounds.Play("CatHello");
                break;

            case AnimalType.Cow:
                FactorySelectSounds.Play("CowHello");
                break;

            case AnimalType.Hippo:
                FactorySelectSounds.Play("HippoHello");
                break;

            case AnimalType.Monkey:
                FactorySelectSounds.Play("MonkeyHello");
                break;

            case AnimalType.Pig:
                FactorySelectSounds.Play("PigHello");
                break;
        }

        Invoke("SetReady", 2.0f);
    }

    void SetReady(){
        isReady = true;
    }
}
