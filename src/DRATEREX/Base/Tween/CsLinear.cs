namespace DRATEREX.Base.Tween
{
    /// <summary>
    /// Linear easing: EaseIn, EaseOut and EaseInOut are CsEase's own linear ones.
    /// </summary>
    internal class CsLinear : CsEase
    {
        /* Parameters:
         * 	t		Specifies the current time, between 0 and duration inclusive.
         * 	b		Specifies the initial value of the animation property.
         * 	c		Specifies the total value change of the animation property.
         * 	d	    Specifies the total time of the animation.
         */
        public static double EaseNone(double t, double b, double c, double d)
        {
            return c * t / d + b;
        }
    }
}
