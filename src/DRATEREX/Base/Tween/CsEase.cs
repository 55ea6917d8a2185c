namespace DRATEREX.Base.Tween
{
    /// <summary>
    /// Base of the easing equations. On its own it eases linearly; each Cs* class hides it with its own curve.
    /// </summary>
    internal class CsEase
    {
        /* Parameters:
         * 	t		Specifies the current time, between 0 and duration inclusive.
         * 	b		Specifies the initial value of the animation property.
         * 	c		Specifies the total value change of the animation property.
         * 	d	    Specifies the total time of the animation.
         */
        public static double EaseIn(double t, double b, double c, double d)
        {
            return c * t / d + b;
        }

        public static double EaseOut(double t, double b, double c, double d)
        {
            return c * t / d + b;
        }

        public static double EaseInOut(double t, double b, double c, double d)
        {
            return c * t / d + b;
        }
    }
}
