using System;

namespace DRATEREX.Base.Tween
{
    internal class CsExpo : CsEase
    {
        /* Parameters:
         * 	t		Specifies the current time, between 0 and duration inclusive.
         * 	b		Specifies the initial value of the animation property.
         * 	c		Specifies the total value change of the animation property.
         * 	d	    Specifies the total time of the animation.
         */
        new public static double EaseIn(double t, double b, double c, double d)
        {
            return (t == 0) ? b : c * Math.Pow(2, 10 * (t / d - 1)) + b;
        }

        new public static double EaseOut(double t, double b, double c, double d)
        {
            return (t == d) ? b + c : c * (-Math.Pow(2, -10 * t / d) + 1) + b;
        }

        new public static double EaseInOut(double t, double b, double c, double d)
        {
            if (t == 0) return b;
            if (t == d) return b + c;
            if ((t /= d/2) < 1) return c/2 * Math.Pow(2, 10 * (t - 1)) + b;
            return c/2 * (-Math.Pow(2, -10 * --t) + 2) + b;
        }
    }
}
