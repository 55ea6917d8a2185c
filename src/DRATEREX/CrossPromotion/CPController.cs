/*
 * Static entry points that play cross-promotion show and hide animations. Each method does nothing
 * unless CPManager.instance exists. Otherwise it sets CPLoader.SetIsModuleOnScreen and passes the
 * result of CheckIfAnimationCanBePlayed for its animation to an auto-started DPBaseTask. That task
 * goes into the shared CurrentTask field, which Disposal later stops.
 */
using DRATEREX.Base;

namespace DRATEREX.CrossPromotion {
    public class CPController {
        /// <summary>
        /// Only the most recently started task is kept here, so Disposal can stop that one alone;
        /// starting another call replaces the reference.
        /// </summary>
        private static DPBaseTask CurrentTask;

        public static void AnimateCrossPromotionIn() {
            if (CPManager.instance != null) {
                CPLoader.SetIsModuleOnScreen = false;
                CurrentTask = new DPBaseTask(CPManager
                    .CPAnimationManager().CheckIfAnimationCanBePlayed(CPAnimations.AnimateIn), autoStart: true);
            }

        }

        public static void AnimateCrossPromotionOut() {
            if (CPManager.instance != null) {
                CPLoader.SetIsModuleOnScreen = true;
                CurrentTask = new DPBaseTask(CPManager
                    .CPAnimationManager().CheckIfAnimationCanBePlayed(CPAnimations.AnimateOut), autoStart: true);
            }

        }

        public static void ShowCrossPromotionInstant() {
            if (CPManager.instance != null) {
                CPLoader.SetIsModuleOnScreen = false;
                CurrentTask = new DPBaseTask(CPManager
                    .CPAnimationManager().CheckIfAnimationCanBePlayed(CPAnimations.Show), autoStart: true);
            }
        }


        public static void HideCrossPromotionInstant() {

            if (CPManager.instance != null) {
                CPLoader.SetIsModuleOnScreen = true;
                CurrentTask = new DPBaseTask(CPManager
                    .CPAnimationManager().CheckIfAnimationCanBePlayed(CPAnimations.Hide), autoStart: true);
            }
        }

        /// <summary>
        /// Can be called even if no animation was ever started, because the null check then skips
        /// Stop.
        /// </summary>
        public static void Disposal() {
            if (CurrentTask != null) {
                CurrentTask.Stop();
            }
        }
    }
}
