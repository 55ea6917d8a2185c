using System;

namespace DRATEREX.Base.Tween
{
    internal class CsCirc : CsEase
    {
        /* Parameters:
         * 	t		Specifies the current time, between 0 and duration inclusive.
         * 	b		Specifies the initial value of the animation property.
         * 	c		Specifies the total value change of the animation property.
         * 	d	    Specifies the total time of the animation.
         */
        new public static double EaseIn(double t, double b, double c, double d)
        {
            return -c * (Math.Sqrt(1 - (t /= d) * t) - 1) + b;
        }

        new public static double EaseOut(double t, double b, double c, double d)
        {
            return c * Math.Sqrt(1 - (t = t / d - 1) * t) + b;
        }

        new public static double EaseInOut(double t, double b, double c, double d)
        {
            if ((t /= d/2) < 1) return -c/2 * (Math.Sqrt(1 - t*t) - 1) + b;
            return c/2 * (Math.Sqrt(1 - (t-=2)*t) + 1) + b;
        }
    }
}
