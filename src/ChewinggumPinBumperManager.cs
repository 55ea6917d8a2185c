/*
 * Groups the pin bumpers: they pop up in random order when the arrows are enabled, and confetti
 * plays once all of them are gone. Each bumper is initialised with this manager and the start
 * colour, and reports back through OnDisappeared. HideBumpers clears them all at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChewinggumPinBumperManager : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem confetti;
    [SerializeField]
    private ChewinggumPinBumper[] pinBumpers;
    [SerializeField]
    private Color bumperStartColor;
    [SerializeField]
    private ChewinggumArrowManager arrows;

    /// <summary>
    /// Created once and yielded again at each step, so no new wait object is made per bumper.
    /// </summary>
    private WaitForSeconds popUpDelay = new WaitForSeconds(.3f);



    private void Awake()
    {
        foreach (ChewinggumPinBumper bumper in pinBumpers)
        {
            bumper.Initialise(this, bumperStartColor);
            bumper.OnDisappeared += OnBumperDisappeared;
        }

        arrows.OnEnabled += OnArrowsEnabled;
    }
   
    private void OnDestroy()
    {
        foreach (ChewinggumPinBumper bumper in pinBumpers)
        {
            bumper.OnDisappeared -= OnBumperDisappeared;
        }

        arrows.OnEnabled -= OnArrowsEnabled;
    }

    private void OnArrowsEnabled()
    {
        StartCoroutine(ShowBumpers());
    }

    private IEnumerator ShowBumpers()
    {
        // Copies the array, so picking without repetition leaves the serialised array untouched.
        List<ChewinggumPinBumper> bumpersToAppear = new List<ChewinggumPinBumper>(pinBumpers);
        int numberOfBumpers = bumpersToAppear.Count;
        for (int i = 0; i < numberOfBumpers; i++)
        {
            // Random.Range with int arguments excludes the maximum, so the index is always valid
            // for the shrinking list; each bumper appears exactly once, 0.3s apart.
            int random = Random.Range(0, bumpersToAppear.Count);

            bumpersToAppear[random].Appear(.3f);
            bumpersToAppear.RemoveAt(random);
            yield return popUpDelay;
        }
        yield return null;
    }

    private void OnBumperDisappeared()
    {
        // Any bumper that is still active means the set is not cleared yet.
        foreach(ChewinggumPinBumper bumper in pinBumpers)
        {
            if (bumper.IsActive())
            {
                return;
            }
        }

        // The last bumper is gone: the arrows switch off and the confetti and its sound play.
        arrows.Disable();
        confetti.Play();
        ChewinggumSounds.Play("Confetti");
    }

    public void HideBumpers()
    {
        foreach (ChewinggumPinBumper bumper in pinBumpers)
        {
            bumper.Hide();
        }
    }

}
