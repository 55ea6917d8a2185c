using System;

namespace DRATEREX.Base.Tween
{
    internal class CsSine : CsEase
    {
        /* Parameters:
         * 	t		Specifies the current time, between 0 and duration inclusive.
         * 	b		Specifies the initial value of the animation property.
         * 	c		Specifies the total value change of the animation property.
         * 	d	    Specifies the total time of the animation.
         */
        new public static double EaseIn(double t, double b, double c, double d)
        {
            return -c * Math.Cos(t / d * (Math.PI / 2)) + c + b;
        }

        new public static double EaseOut(double t, double b, double c, double d)
        {
            return c * Math.Sin(t / d * (Math.PI / 2)) + b;
        }

        new public static double EaseInOut(double t, double b, double c, double d)
        {
            return -c/2 * (Math.Cos(Math.PI * t / d) - 1) + b;
        }
    }
}
