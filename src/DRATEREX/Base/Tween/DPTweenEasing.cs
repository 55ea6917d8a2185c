/*
 * Routes an ease type to the matching ease function and returns its result as a float. The
 * arguments follow the ease classes' convention: t is elapsed time, b the start value, c the total
 * change and d the duration. The result is therefore the eased value itself, and for the back and
 * bounce curves it runs from b at t = 0 to b + c at t = d.
 */
namespace DRATEREX.Base.Tween {
	public class DPTweenEasing {
		/// <summary>
		/// The ease classes compute in double, and the result is narrowed once on return. Example
		/// for BounceOut with b = 0, c = 10, d = 1 at t = 1: t falls in the last branch and becomes
		/// 1 - 2.625/2.75 ≈ 0.04545; then 7.5625 × 0.04545² + 0.984375 = 1, giving 10.
		/// </summary>
		public static float GetEasingFactor(DPTweenEaseType easeType, float t, float b, float c, float d) {
			switch (easeType) {
			case DPTweenEaseType.BackIn:
				return (float)CsBack.EaseIn(t, b, c, d);
			case DPTweenEaseType.BackOut:
				return (float)CsBack.EaseOut(t, b, c, d);
			case DPTweenEaseType.BackInOut:
				return (float)CsBack.EaseInOut(t, b, c, d);
			// Bounce in mirrors bounce out in time, and bounce in-out joins the two halves at t =
			// d/2.
			case DPTweenEaseType.BounceIn:
				return (float)CsBounce.EaseIn(t, b, c, d);
			case DPTweenEaseType.BounceOut:
				return (float)CsBounce.EaseOut(t, b, c, d);
			case DPTweenEaseType.BounceInOut:
				return (float)CsBounce.EaseInOut(t, b, c, d);
			case DPTweenEaseType.CircularIn:
				return (float)CsCirc.EaseIn(t, b, c, d);
			case DPTweenEaseType.CircularOut:
				return (float)CsCirc.EaseOut(t, b, c, d);
			case DPTweenEaseType.CircularInOut:
				return (float)CsCirc.EaseInOut(t, b, c, d);
			case DPTweenEaseType.CubicIn:
				return (float)CsCubic.EaseIn(t, b, c, d);
			case DPTweenEaseType.CubicOut:
				return (float)CsCubic.EaseOut(t, b, c, d);
			case DPTweenEaseType.CubicInOut:
				return (float)CsCubic.EaseInOut(t, b, c, d);
			case DPTweenEaseType.ElasticIn:
				return (float)CsElastic.EaseIn(t, b, c, d);
			case DPTweenEaseType.ElasticOut:
				return (float)CsElastic.EaseOut(t, b, c, d);
			case DPTweenEaseType.ElasticInOut:
				return (float)CsElastic.EaseInOut(t, b, c, d);
			case DPTweenEaseType.ExpoIn:
				return (float)CsExpo.EaseIn(t, b, c, d);
			case DPTweenEaseType.ExpoOut:
				return (float)CsExpo.EaseOut(t, b, c, d);
			case DPTweenEaseType.ExpoInOut:
				return (float)CsExpo.EaseInOut(t, b, c, d);
			case DPTweenEaseType.LinearNone:
				return (float)CsLinear.EaseNone(t, b, c, d);
			case DPTweenEaseType.LinearEaseIn:
				return (float)CsLinear.EaseIn(t, b, c, d);
			case DPTweenEaseType.LinearEaseOut:
				return (float)CsLinear.EaseOut(t, b, c, d);
			case DPTweenEaseType.LinearEaseInOut:
				return (float)CsLinear.EaseInOut(t, b, c, d);
			case DPTweenEaseType.QuadIn:
				return (float)CsQuad.EaseIn(t, b, c, d);
			case DPTweenEaseType.QuadOut:
				return (float)CsQuad.EaseOut(t, b, c, d);
			case DPTweenEaseType.QuadInOut:
				return (float)CsQuad.EaseInOut(t, b, c, d);
			case DPTweenEaseType.QuartIn:
				return (float)CsQuart.EaseIn(t, b, c, d);
			case DPTweenEaseType.QuartOut:
				return (float)CsQuart.EaseOut(t, b, c, d);
			case DPTweenEaseType.QuartInOut:
				return (float)CsQuart.EaseInOut(t, b, c, d);
			case DPTweenEaseType.QuintIn:
				return (float)CsQuint.EaseIn(t, b, c, d);
			case DPTweenEaseType.QuintOut:
				return (float)CsQuint.EaseOut(t, b, c, d);
			case DPTweenEaseType.QuintInOut:
				return (float)CsQuint.EaseInOut(t, b, c, d);
			case DPTweenEaseType.SineIn:
				return (float)CsSine.EaseIn(t, b, c, d);
			case DPTweenEaseType.SineOut:
				return (float)CsSine.EaseOut(t, b, c, d);
			case DPTweenEaseType.SineInOut:
				return (float)CsSine.EaseInOut(t, b, c, d);
			case DPTweenEaseType.StrongIn:
				return (float)CsStrong.EaseIn(t, b, c, d);
			case DPTweenEaseType.StrongOut:
				return (float)CsStrong.EaseOut(t, b, c, d);
			case DPTweenEaseType.StrongInOut:
				return (float)CsStrong.EaseInOut(t, b, c, d);
			// An unlisted ease type returns 0 rather than the start value b.
			default:
				return 0;
			}
		}
	}
}
