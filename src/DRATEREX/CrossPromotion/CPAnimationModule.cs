/*
 * Plays named animator states on this module's animators when CPAnimationManager asks, and looks
 * up one animator by its controller's name. Before playing, PlayAnimation asks the sibling
 * CPModule to refresh canBeShow, so a module that may not show ignores the request.
 */
using UnityEngine;
using System.Collections.Generic;

namespace DRATEREX.CrossPromotion
{ 

    /// <summary>
    /// Animation Module for CrossPromotion.
    /// </summary>
    public class CPAnimationModule : MonoBehaviour
    {
        private enum CPAnimationType
        {
            None,
            CPNews_AC,
            CPPromo_AC,
            CPAboutUs_AC,
        }

        [SerializeField]
        private CPAnimationType animatorType;

        [SerializeField]
        private List<Animator> animatorsList = new List<Animator>();

        public Animator GetAnimator()
        {
            foreach (Animator anim in animatorsList)
            {
                // The match ignores case against the enum name, so a controller named cppromo_ac
                // is found when animatorType is CPPromo_AC.
                if (anim.runtimeAnimatorController.name.ToLower() == animatorType.ToString().ToLower())
                {
                     return anim;
                }
            }

            return null;
        }

        public void PlayAnimation(CPAnimations cpAnimationToPlay)
        {
            if (GetComponent<CPModule>() != null)
            {
                GetComponent<CPModule>().CheckIfModuleCanBeShow();
            }

            if (GetComponent<CPModule>() != null && GetComponent<CPModule>().canBeShow)
            {
                foreach (Animator anim in animatorsList)
                {
                    if (anim.isActiveAndEnabled)
                    {
                        // The state name is the enum name, e.g. CPAnimations.Show plays a state
                        // called Show; inactive or disabled animators are skipped.
                        anim.Play(cpAnimationToPlay.ToString());
                    }
                }
            }
        }
    }
}
