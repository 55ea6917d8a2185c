/*
 * Sends show or hide animations to the registered animation modules, which
 * CPManager.RegisterModules adds once all modules are loaded. The coroutine path waits for loading
 * and for the manager's go-ahead, while the forced path plays at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DRATEREX.CrossPromotion
{

    /// <summary>
    /// Manger in charge of all animations that can be played in the modules.
    /// </summary>
    public class CPAnimationManager : MonoBehaviour
    {
        [SerializeField]
        private List<CPAnimationModule> animationModules = new List<CPAnimationModule>();
        public List<CPAnimationModule> AnimationModules { get { return animationModules; } }

        /// <summary>
        /// Check until all the animations modules are ready to play the animation.
        /// </summary>
        /// <param name="animationToPlay">Animation to play, it will play all the animations of the modules.</param>
        public IEnumerator CheckIfAnimationCanBePlayed(CPAnimations animationToPlay)
        {
            // Until CPManager.IsAllModuleLoaded is true, the list may still be empty.
            while (!CPManager.IsAllModuleLoaded())
            {
                yield return null;
            }

            foreach (CPAnimationModule animModule in animationModules)
            {
                // First pass: modules with an about-us or promo manager play as soon as loading
                // finishes.
                if (animModule.GetComponent<CPAboutUsManager>() != null || animModule.GetComponent<CPPromoManager>() != null)
                {
                    animModule.PlayAnimation(animationToPlay);
                }
            }

            // CanAnimatedIn needs Show status and the flag that is set after backend images load.
            while (!CPManager.CanAnimatedIn())
            {
                yield return null;
            }

            //Play the animation in modules that need the game to be started.
            foreach (CPAnimationModule animModule in animationModules)
            {
                if (animModule.GetComponent<CPAboutUsManager>() == null)
                {
                    animModule.PlayAnimation(animationToPlay);
                }
            }
        }

        /// <summary>
        /// Plays immediately without waiting for loading and skips the about-us module;
        /// CPManager.ShowHideCrossPromotion uses this path.
        /// </summary>
        public void ForceCheckIfAnimationCanBePlayed(CPAnimations animationToPlay)
        {
            foreach (CPAnimationModule animModule in animationModules)
            {
                if (animModule.GetComponent<CPAboutUsManager>() == null)
                {
                    animModule.PlayAnimation(animationToPlay);
                }
            }
        }
    }
}
