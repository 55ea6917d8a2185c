using UnityEngine;

namespace DRATEREX.Base.Tween
{
    internal class CsBack : CsEase
    {
        /* Parameters:
         * 	t		Specifies the current time, between 0 and duration inclusive.
         * 	b		Specifies the initial value of the animation property.
         * 	c		Specifies the total value change of the animation property.
         * 	d	    Specifies the total time of the animation.
         */
        new public static double EaseIn(double t, double b, double c, double d)
        {
            double s = 1.70158;
            return c * (t /= d) * t * ((s + 1) * t - s) + b;
        }
        
        new public static double EaseOut(double t, double b, double c, double d)
        {
            double s = 1.70158;
            return c * ((t = t / d - 1) * t * ((s + 1) * t + s) + 1) + b;
        }
        
        new public static double EaseInOut(double t, double b, double c, double d)
        {
            double s = 1.70158;
            if ((t /= d/2) < 1) return c/2*(t*t*(((s*=(1.525))+1)*t - s)) + b;
            return c/2*((t-=2)*t*(((s*=(1.525))+1)*t + s) + 2) + b;
        }
        
        public static double EaseIn(double t, double b, double c, double d, double s)
        {
            double postFix = c;
            return postFix * (t /= d) * t * ((s + 1) * t - s) + b;
        }
        
        public static double EaseOut(double t, double b, double c, double d, double s)
        {
            double postFix = c;
            return postFix * ((t = t / d - 1) * t * ((s + 1) * t + s) + 1) + b;
        }
        
        public static double EaseInOut(double t, double b, double c, double d, double s)
        {
            double postFix = c;
            if ((t /= d/2) < 1) return postFix/2*(t*t*(((s*=(1.525))+1)*t - s)) + b;
            return postFix/2*((t-=2)*t*(((s*=(1.525))+1)*t + s) + 2) + b;
        }
    }
}
