/*
 * Spins this object around its vertical axis, speeding up toward maxSpeed while on and slowing to
 * a stop once off. TurnOn disables the Animator so it stops driving the transform. PlayGuideAni
 * re-enables it to show a guide animation with a sound, but only while the blade is off.
 */
using UnityEngine;

public class JuicerBlade : MonoBehaviour {
    public float maxSpeed = 10f;

    float currentSpeed;

    bool isOn;

    Animator animator;

    void Start() {
        animator = GetComponent<Animator>();
    }

    void FixedUpdate() {
        if(isOn) {
            // Speed changes by 10 per second of physics time. With a 0.02 s step, each step adds
            // 0.2, so the last step can pass maxSpeed slightly.
            if(currentSpeed < maxSpeed)
                currentSpeed += Time.fixedDeltaTime * 10f;
        }
        else {
            if(currentSpeed > 0f)
                currentSpeed -= Time.fixedDeltaTime * 10f;
        }

        // Slowing down can leave speed a little below zero, and this check keeps that from turning
        // the blade backward.
        if(currentSpeed > 0f)
            transform.Rotate(Vector3.up * currentSpeed);
    }

    public void TurnOn() {
        isOn = true;
        animator.enabled = false;
    }

    public void TurnOff() {
        isOn = false;
    }

    public bool GetIsOn() {
        return isOn;
    }

    public void PlayGuideAni() {
        if(isOn == false) {
            if(animator.enabled == false) {
                animator.enabled = true;
            }

            // The clip and sound start only when that state is not already playing, so repeated
            // calls don't restart them.
            if(animator.GetCurrentAnimatorStateInfo(0).IsName("BladeGuideAni") == false) {
                WinegumScene.Instance.winegumSoundPlayer.Play("BlenderGuide");
                animator.Play("BladeGuideAni");
            }
        }
    }
}
