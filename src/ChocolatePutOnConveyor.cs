/*
 * Spawns chocolates and feeds them onto a conveyor through a four-state machine. PutCandy works
 * only when idle: it spawns a chocolate with physics off, then either sends it straight to the
 * conveyor point over twice moveTime when the conveyor checker is free, or parks it at the waiting
 * point. Update scrolls the conveyor texture while a chocolate travels, and in the waiting state
 * it sends the chocolate on once the checker frees up. When the conveyor tween completes or is
 * killed, OnComplete turns physics back on and returns to idle, and IsBusy reports that state.
 */
using DG.Tweening;
using UnityEngine;

public class ChocolatePutOnConveyor : MonoBehaviour
{
    private State state = State.idle;
    [SerializeField]
    private float moveTime = 1f;
    [SerializeField]
    private float moveOffsetSpeed = 1f;
    [SerializeField]
    private Transform waitingPoint;
    [SerializeField]
    private Transform pointOnTheConveyor;
    [SerializeField]
    private Transform spawnPoint;
    [SerializeField]
    private ParticleSystem particles;
    [SerializeField]
    private ChocolateConveyorChecker conveyorChecker;
    [SerializeField]
    private Renderer movingConveyor;
    private Chocolate chocolate;

    private void Awake()
    {
        particles.enableEmission = false;
    }

    public Chocolate PutCandy()
    {
        if (state == State.idle)
        {
            // The spawned candy is cast to Chocolate; if nothing spawns or the type differs, the
            // result is null and the method returns null with the state unchanged.
            chocolate = CandyManager.Spawn(spawnPoint.position, spawnPoint.rotation) as Chocolate;
            if (chocolate)
            {
                chocolate.DisablePhysics();

                if (conveyorChecker.IsBusy()) MoveToTheWaitingPoint(moveTime);
                else MoveToTheConveyor(2 * moveTime);

                particles.enableEmission = true;
                // Particles emit for moveTime only, even on the direct path, which takes twice as
                // long.
                Invoke("DisableParticles", moveTime);
                return chocolate;
            }
        }
        return null;
    }

    private void MoveToTheWaitingPoint(float time)
    {
        state = State.movingToWaitingPoint;
        chocolate.MyTransform.DOMove(waitingPoint.position, time).OnComplete(() =>
        {
            state = State.waiting;
        });
        ChocolateSounds.Play("ConveyorOut");
    }

    private void MoveToTheConveyor(float time)
    {
        state = State.movingToConveyor;
        // Any waiting-point tween still running is stopped first, so the two moves do not compete
        // for the transform. The OnKill handler below means that a conveyor move stopped early
        // still restores physics and returns to idle.
        chocolate.MyTransform.DOKill();
        chocolate.MyTransform.DOMove(pointOnTheConveyor.position, time).OnComplete(() =>
        {
            OnComplete(chocolate);
        }).OnKill(() =>
        {
            OnComplete(chocolate);
        });
        ChocolateSounds.Play("ConveyorOut");
    }

    private void OnComplete(Chocolate choc)
    {
        choc.EnablePhysics();
        choc = null;
        state = State.idle;
    }

    private void DisableParticles()
    {
        particles.enableEmission = false;
    }

    private void Update()
    {
        switch (state)
        {
            case State.movingToWaitingPoint:
            case State.movingToConveyor:
                // The U offset grows by deltaTime times moveOffsetSpeed each frame; at speed 1 and
                // 60 fps that is about 0.0167 per frame.
                movingConveyor.material.mainTextureOffset += new Vector2(Time.deltaTime * moveOffsetSpeed, 0);
                break;
            case State.waiting:
                // A parked chocolate leaves on the first frame the conveyor is free and takes a
                // single moveTime for the shorter remaining trip.
                if (!conveyorChecker.IsBusy())
                {
                    MoveToTheConveyor(moveTime);
                }
                break;
        }
    }

    public bool IsConnectedConveyorBusy()
    {
        return conveyorChecker.IsBusy();
    }

    public bool IsBusy()
    {
        return (state != State.idle);
    }

    private enum State
    {
        idle, movingToWaitingPoint, waiting, movingToConveyor
    }

    private void Enable()
    {
        chocolate = null;
    }
}
