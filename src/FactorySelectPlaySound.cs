/*
 * Plays the serialized sound through FactorySelectSounds whenever PlaySound is invoked.
 */
using UnityEngine;

public class FactorySelectPlaySound : MonoBehaviour {

    [SerializeField]
    private string soundName;

    void PlaySound(){
        FactorySelectSounds.Play(soundName);
    }
}
