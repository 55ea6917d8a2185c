/*
 * Starts the lightning particles once, then plays the lightning sound every ten seconds while the
 * object stays active, with the first sound ten seconds after start.
 */
using ZenvoRix;
using System.Collections;
using UnityEngine;

public class LightningMgr : MonoBehaviour
{
    #region Fields
    [SerializeField]
    ParticleSystem lightningEffect;

    #endregion

    void Start()
    {
        StartCoroutine(LoopLightning());
    }

    IEnumerator LoopLightning()
    {
        lightningEffect.Play();

        while (true)
        {
            yield return new WaitForSeconds(10f);

            FactorySelectSounds.Play("S_Lightning");
        }
    }
}
