using System;

namespace DRATEREX.Base.Tween
{
    internal class CsElastic : CsEase
    {
        /* Parameters:
         * 	t		Specifies the current time, between 0 and duration inclusive.
         * 	b		Specifies the initial value of the animation property.
         * 	c		Specifies the total value change of the animation property.
         * 	d	    Specifies the total time of the animation.
         */
        new public static double EaseIn(double t, double b, double c, double d)
        {
            if (t == 0) return b;
            if ((t /= d) == 1) return b + c;
            double p = d * .3;
            double s = p / 4;
            return -(c * Math.Pow(2, 10 * (t -= 1)) * Math.Sin((t * d - s) * (2 * Math.PI) / p)) + b;
        }

        new public static double EaseOut(double t, double b, double c, double d)
        {
            if (t == 0) return b;
            if ((t /= d) == 1) return b + c;
            double p = d * .3;
            double s = p / 4;
            return c * Math.Pow(2, -10 * t) * Math.Sin((t * d - s) * (2 * Math.PI) / p) + c + b;
        }

        new public static double EaseInOut(double t, double b, double c, double d)
        {
            if (t == 0) return b;
            if ((t /= d/2) == 2) return b + c;
            double p = d * (.3 * 1.5);
            double s = p / 4;
            if (t < 1) return -.5 * (c * Math.Pow(2, 10 * (t -= 1)) * Math.Sin((t * d - s) * (2 * Math.PI) / p)) + b;
            return c * Math.Pow(2, -10 * (t -= 1)) * Math.Sin((t * d - s) * (2 * Math.PI) / p) * .5 + c + b;
        }
    }
}
