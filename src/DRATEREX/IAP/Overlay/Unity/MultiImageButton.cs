/*
 * A UI button whose color-tint transition is applied to every Graphic under its target graphic
 * rather than to the target alone. DoStateTransition maps the selection state to a tint from the
 * button's color block, and ColorTween cross-fades each cached graphic to it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DRATEREX.IAP.Overlay.Unity
{
    public class MultiImageButton : Button
    {
        /// <summary>
        /// Filled on first access and never refreshed, so graphics added under the target later are
        /// not tinted.
        /// </summary>
        private Graphic[] _graphics = null;
        protected Graphic[] Graphics
        {
            get
            {
                if (_graphics == null)
                {
                    // GetComponentsInChildren also returns components on the target's own object,
                    // so the target graphic is tinted along with its descendants.
                    _graphics = targetGraphic.transform.GetComponentsInChildren<Graphic>();
                }
                
                return _graphics;
            }
        }

        protected override void DoStateTransition(SelectionState state, bool instant)
        {
            Color tintColor;
            switch (state)
            {
                case SelectionState.Normal:
                    tintColor = colors.normalColor;
                    break;
                case SelectionState.Highlighted:
                    tintColor = colors.highlightedColor;
                    break;
                case SelectionState.Pressed:
                    tintColor = colors.pressedColor;
                    break;
                case SelectionState.Disabled:
                    tintColor = colors.disabledColor;
                    break;
                default:
                    // Any state not listed above tints black.
                    tintColor = Color.black;
                    break;
            }
            
            // While the button is inactive in the hierarchy, no tween runs and no exception is
            // thrown.
            if (gameObject.activeInHierarchy)
            {
                switch (transition)
                {
                    case Transition.ColorTint:
                        ColorTween(tintColor * colors.colorMultiplier, instant);
                        break;
                    default:
                        // Only color-tint transitions are handled; any other transition mode
                        // throws once the button is active.
                        throw new System.NotSupportedException();
                }
            }
        }
        
        private void ColorTween(Color targetColor, bool instant)
        {
            if (targetGraphic == null)
            {
                return;
            }

            foreach (var graphic in Graphics)
            {
                // The true arguments make the fade ignore time scale and include alpha; instant
                // sets the duration to zero.
                graphic.CrossFadeColor(targetColor, instant ? 0.0f : colors.fadeDuration, true, true);
            }
        }
    }
}
