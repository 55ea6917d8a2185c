/*
 * Runs a looping attract-mode light show until Stop is called. It colours the rail tracks in
 * sequence, pulses the round bumpers and the big bumper, and fires each machine's button action in
 * turn. Each of the three loops is a coroutine that spreads its array over loopDuration and then
 * schedules its own restart with Invoke. Stop cancels the pending restarts and any running sweeps,
 * then hides the pin bumpers; it acts only after a Play.
 */
using UnityEngine;
using System.Collections;

public class ChewinggumIntroAnimation : MonoBehaviour
{
    [Header("Tracks")]
    [SerializeField]
    private float loopDuration;
    [SerializeField]
    private ChewinggumRailTrack[] leftTracks;
    [SerializeField]
    private ChewinggumRailTrack[] rightTracks;
    [SerializeField]
    private Color[] colors;
    /// <summary>
    /// Index into colors, carried across passes so that each sweep continues the colour cycle where
    /// the previous one stopped.
    /// </summary>
    private int colorCount;

    [Header("Bumpers")]
    [SerializeField]
    private ChewinggumPinBumperManager[] pinBumpers;
    [SerializeField]
    private ChewinggumRoundBumper[] leftRoundBumpers;
    [SerializeField]
    private ChewinggumRoundBumper[] rightRoundBumpers;
    [SerializeField]
    private ChewinggumBigBumper bigBumper;
    [Header("Machines")]
    [SerializeField]
    private ChewinggumMachine[] machines;



    private bool isPlaying;
    private void Awake()
    {
        Play();
    }

    public void Play()
    {
        StartTracksAnimation();
        StartRoundBumpersAnimation();
        StartMachinesAnimation();
        
        isPlaying = true;
    }
    public void Stop()
    {
        if (isPlaying)
        {
            StopTracksAnimation();
            StopRoundBumpersAnimation();
            StopMachinesAnimation();
            // StopAllCoroutines ends any sweep in progress, while the CancelInvoke calls above
            // only prevent the next restart.
            StopAllCoroutines();

            HideBumpers();
            isPlaying = false;
        }

    }

    private void StartTracksAnimation()
    {
        StartCoroutine(PlayTracksAnimation());
    }

    private IEnumerator PlayTracksAnimation()
    {
        // The loop count comes from rightTracks: left tracks beyond that count are never coloured,
        // and a shorter left array is skipped by the bounds check.
        for (int i = 0; i < rightTracks.Length; i++)
        {
            rightTracks[i].ChangeColor(colors[colorCount]);
            if (i < leftTracks.Length)
            {
                leftTracks[i].ChangeColor(colors[colorCount]);
            }
            // The index wraps to 0 at colors.Length; with 3 colours it runs 0, 1, 2, 0 and so on.
            colorCount++;
            if (colorCount == colors.Length)
            {
                colorCount = 0;
            }
            // Each step waits loopDuration divided by the track count, so one sweep takes
            // loopDuration; for example, 2s over 8 tracks gives 0.25s per track.
            yield return new WaitForSeconds(loopDuration / rightTracks.Length);
        }
        // The next sweep starts five step intervals later, which is 1.25s in the example above.
        Invoke("StartTracksAnimation", (loopDuration / rightTracks.Length) * 5);
    }
    private void StopTracksAnimation()
    {
        CancelInvoke("StartTracksAnimation");
    }

    private void StartRoundBumpersAnimation()
    {
        StartCoroutine(PlayRoundBumpersAnimation());
    }
    private IEnumerator PlayRoundBumpersAnimation()
    {
        bigBumper.PlayAnimation();
        // rightRoundBumpers is indexed by the left count, so the two arrays are paired by
        // position.
        for (int i = 0; i < leftRoundBumpers.Length; i++)
        {
            leftRoundBumpers[i].MoveVisual();
            rightRoundBumpers[i].MoveVisual();
            yield return new WaitForSeconds(loopDuration / leftRoundBumpers.Length);
        }
        // Restarts after one step interval.
        Invoke("StartRoundBumpersAnimation", loopDuration / leftRoundBumpers.Length);
    }
    private void StopRoundBumpersAnimation()
    {
        CancelInvoke("StartRoundBumpersAnimation");
    }

     private void StartMachinesAnimation()
    {
        StartCoroutine(PlayMachinesAnimation());
    }
    private IEnumerator PlayMachinesAnimation()
    {
        for (int i = 0; i < machines.Length; i++)
        {
            // Passes a null hit. The base OnTouchButton ignores it, and any override receives
            // null.
            machines[i].OnTouchButton(null);
            yield return new WaitForSeconds(loopDuration / machines.Length);
        }
        Invoke("StartMachinesAnimation", loopDuration / machines.Length);
    }
    private void StopMachinesAnimation()
    {
        CancelInvoke("StartMachinesAnimation");
    }


    private void HideBumpers()
    {
        foreach (ChewinggumPinBumperManager manager in pinBumpers)
        {
            manager.HideBumpers();
        }
    }
}
