using UnityEngine;

namespace DRATEREX.Base.Tween
{
    internal class CsBounce : CsEase
    {
        
        /* Parameters:
         * 	t		Specifies the current time, between 0 and duration inclusive.
         * 	b		Specifies the initial value of the animation property.
         * 	c		Specifies the total value change of the animation property.
         *  d	    Specifies the total time of the animation.
         */
        
        public static double EaseOut(double t, double b, double c, double d)
        {
            if ((t /= d) < (1/2.75))
            {
                return c*(7.5625f*t*t) + b;
            }else if (t < (2/2.75))
            {
                return c*(7.5625f*(t-=(1.5/2.75))*t + .75f) + b;
            }else if (t < (2.5/2.75))
            {
                return c*(7.5625f*(t-=(2.25/2.75))*t + .9375f) + b;
            }else
            {
                return c*(7.5625f*(t-=(2.625/2.75))*t + .984375f) + b;
            }
        }
        
        public static double EaseIn(double t, double b, double c, double d)
        {
            return c - EaseOut (d - t, 0, c, d) + b;
        }

        
        public static double EaseInOut(double t, double b, double c, double d)
        {
            if (t < d*0.5) return EaseIn (t * 2, 0, c, d) * .5f + b;
            else return EaseOut (t * 2 - d, 0, c, d) * .5f + c*.5f + b;
        }
    }
}
