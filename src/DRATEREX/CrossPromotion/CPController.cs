using DRATEREX.Base;

namespace DRATEREX.CrossPromotion {
    public class CPController {
        private static DPBaseTask CurrentTask;

        public static void AnimateCrossPromotionIn() {
            if (CPManager.instance != null) {
                CPLoader.SetIsModuleOnScreen = false;
                CurrentTask = new DPBaseTask(CPManager
                    .CPAnimationManager().CheckIfAnimationCanBePlayed(CPAnimations.AnimateIn), repeatOnError: true);
            }

        }

        public static void AnimateCrossPromotionOut() {
            if (CPManager.instance != null) {
                CPLoader.SetIsModuleOnScreen = true;
                CurrentTask = new DPBaseTask(CPManager
                    .CPAnimationManager().CheckIfAnimationCanBePlayed(CPAnimations.AnimateOut), repeatOnError: true);
            }

        }

        public static void ShowCrossPromotionInstant() {
            if (CPManager.instance != null) {
                CPLoader.SetIsModuleOnScreen = false;
                CurrentTask = new DPBaseTask(CPManager
                    .CPAnimationManager().CheckIfAnimationCanBePlayed(CPAnimations.Show), repeatOnError: true);
            }
        }


        public static void HideCrossPromotionInstant() {

            if (CPManager.instance != null) {
                CPLoader.SetIsModuleOnScreen = true;
                CurrentTask = new DPBaseTask(CPManager
                    .CPAnimationManager().CheckIfAnimationCanBePlayed(CPAnimations.Hide), repeatOnError: true);
            }
        }

        public static void Disposal() {
            if (CurrentTask != null) {
                CurrentTask.Stop();
            }
        }
    }
}
