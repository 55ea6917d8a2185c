/*
 * Turns a drag-rotated knob into a volume value equal to angle/270 and raises onVolumeChange
 * whenever the angle changes. It also plays a turn-on or turn-off sound depending on direction.
 * Reset disables dragging and tweens the knob back to its start rotation over one second,
 * reporting the volume on every tween update so listeners follow it down. Enable turns the
 * collider and dragging back on.
 */
using DG.Tweening;
using UnityEngine;
using ZenvoRix;

public class SwitchInShaper : MonoBehaviour
{
    public delegate void SwitchInShaperHandler(float volume);
    public event SwitchInShaperHandler onVolumeChange;

    [SerializeField] private Transform flame;
    private DPDragRotate dragRotate;
    private float currentVolume;
    private float previousVolume;
    private bool isSwitchOn;
    private Quaternion startRotation;
    private Transform _transform;
    private Collider _collider;

    void Start()
    {
        startRotation = GetComponent<Transform>().localRotation;
        dragRotate = GetComponent<DPDragRotate>();

        if (dragRotate != null)
        {
            dragRotate.OnDragStart += HandleOnDragStart;
            dragRotate.OnDragStop += HandleOnDragStop;
            dragRotate.OnDrag += HandleOnDrag;

            // Seeds both values with the starting angle, so the first drag event fires only if the
            // angle has moved.
            previousVolume = currentVolume = dragRotate.GetCurrentAngle();
        }
    }

    private void HandleOnDragStart(DPDragRotate dragRotate)
    {
        
    }

    private void HandleOnDrag(DPDragRotate dragRotate)
    {
        currentVolume = dragRotate.GetCurrentAngle();

        if (currentVolume != previousVolume)
        {
            if (onVolumeChange != null)
            {
                // For example, 135° gives 0.5 and 270° gives 1.0.
                onVolumeChange(currentVolume / 270);
            }

            // Only steps larger than 1° per event play a sound. Smaller steps still update the
            // volume, and a sound already playing is not restarted.
            if (currentVolume - previousVolume > 1f)
            {
                if (!WinegumScene.Instance.winegumSoundPlayer.IsSoundPlaying("WheelTurnOn"))
                {
                    WinegumScene.Instance.winegumSoundPlayer.Play("WheelTurnOn");
                }
            }

            if (currentVolume - previousVolume < -1f)
            {
                if (!WinegumScene.Instance.winegumSoundPlayer.IsSoundPlaying("WheelTurnOff"))
                {
                    WinegumScene.Instance.winegumSoundPlayer.Play("WheelTurnOff");
                }
            }

            previousVolume = currentVolume;
        }
    }

    private void HandleOnDragStop(DPDragRotate dragRotate)
    {
    }

    public void Enable()
    {
        MyCollider.enabled = true;
        dragRotate.enabled = true;
    }

    public void Reset()
    {
        dragRotate.enabled = false;
        // dragRotate is disabled before the tween so the player cannot turn the knob while it
        // returns.
        dragRotate.Reset();

        // FastBeyond360 allows a full turn. Each update reports dragRotate's angle instead of the
        // transform's, so listeners read that component's value.
        MyTransform.DORotate(startRotation.eulerAngles, 1f, RotateMode.FastBeyond360)
            .OnUpdate(() =>
            {
                if (onVolumeChange != null)
                {
                    onVolumeChange(dragRotate.GetCurrentAngle() / 270);
                }
            });
    }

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
}
