namespace DRATEREX.Base.Tween {
	public class DPTweenEasing {
		public static float GetEasingFactor(DPTweenEaseType easeType, float t, float b, float d, float c) {
			switch (easeType) {
			case DPTweenEaseType.BackIn:
				return (float)CsBack.EaseIn(t, b, d, c);
			case DPTweenEaseType.BackOut:
				return (float)CsBack.EaseOut(t, b, d, c);
			case DPTweenEaseType.BackInOut:
				return (float)CsBack.EaseInOut(t, b, d, c);
			case DPTweenEaseType.BounceIn:
				return (float)CsBounce.EaseIn(t, b, d, c);
			case DPTweenEaseType.BounceOut:
				return (float)CsBounce.EaseOut(t, b, d, c);
			case DPTweenEaseType.BounceInOut:
				return (float)CsBounce.EaseInOut(t, b, d, c);
			case DPTweenEaseType.CircularIn:
				return (float)CsCirc.EaseIn(t, b, d, c);
			case DPTweenEaseType.CircularOut:
				return (float)CsCirc.EaseOut(t, b, d, c);
			case DPTweenEaseType.CircularInOut:
				return (float)CsCirc.EaseInOut(t, b, d, c);
			case DPTweenEaseType.CubicIn:
				return (float)CsCubic.EaseIn(t, b, d, c);
			case DPTweenEaseType.CubicOut:
				return (float)CsCubic.EaseOut(t, b, d, c);
			case DPTweenEaseType.CubicInOut:
				return (float)CsCubic.EaseInOut(t, b, d, c);
			case DPTweenEaseType.ElasticIn:
				return (float)CsElastic.EaseIn(t, b, d, c);
			case DPTweenEaseType.ElasticOut:
				return (float)CsElastic.EaseOut(t, b, d, c);
			case DPTweenEaseType.ElasticInOut:
				return (float)CsElastic.EaseInOut(t, b, d, c);
			case DPTweenEaseType.ExpoIn:
				return (float)CsExpo.EaseIn(t, b, d, c);
			case DPTweenEaseType.ExpoOut:
				return (float)CsExpo.EaseOut(t, b, d, c);
			case DPTweenEaseType.ExpoInOut:
				return (float)CsExpo.EaseInOut(t, b, d, c);
			case DPTweenEaseType.LinearNone:
				return (float)CsLinear.EaseNone(t, b, d, c);
			case DPTweenEaseType.LinearEaseIn:
				return (float)CsLinear.EaseIn(t, b, d, c);
			case DPTweenEaseType.LinearEaseOut:
				return (float)CsLinear.EaseOut(t, b, d, c);
			case DPTweenEaseType.LinearEaseInOut:
				return (float)CsLinear.EaseInOut(t, b, d, c);
			case DPTweenEaseType.QuadIn:
				return (float)CsQuad.EaseIn(t, b, d, c);
			case DPTweenEaseType.QuadOut:
				return (float)CsQuad.EaseOut(t, b, d, c);
			case DPTweenEaseType.QuadInOut:
				return (float)CsQuad.EaseInOut(t, b, d, c);
			case DPTweenEaseType.QuartIn:
				return (float)CsQuart.EaseIn(t, b, d, c);
			case DPTweenEaseType.QuartOut:
				return (float)CsQuart.EaseOut(t, b, d, c);
			case DPTweenEaseType.QuartInOut:
				return (float)CsQuart.EaseInOut(t, b, d, c);
			case DPTweenEaseType.QuintIn:
				return (float)CsQuint.EaseIn(t, b, d, c);
			case DPTweenEaseType.QuintOut:
				return (float)CsQuint.EaseOut(t, b, d, c);
			case DPTweenEaseType.QuintInOut:
				return (float)CsQuint.EaseInOut(t, b, d, c);
			case DPTweenEaseType.SineIn:
				return (float)CsSine.EaseIn(t, b, d, c);
			case DPTweenEaseType.SineOut:
				return (float)CsSine.EaseOut(t, b, d, c);
			case DPTweenEaseType.SineInOut:
				return (float)CsSine.EaseInOut(t, b, d, c);
			case DPTweenEaseType.StrongIn:
				return (float)CsStrong.EaseIn(t, b, d, c);
			case DPTweenEaseType.StrongOut:
				return (float)CsStrong.EaseOut(t, b, d, c);
			case DPTweenEaseType.StrongInOut:
				return (float)CsStrong.EaseInOut(t, b, d, c);
			default:
				return 0;
			}
		}
	}
}
