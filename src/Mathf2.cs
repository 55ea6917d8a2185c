/*
 * Static helpers: a rounded random int, an inclusive range test, a 0 to n-1 list, and a
 * Catmull-Rom spline point.
 */
using UnityEngine;
using System.Collections.Generic;

public class Mathf2 
{
    /// <summary>
    /// Scales a float in [0,1000] to the range and rounds, so min and max are both reachable but
    /// each end is about half as likely as inner values; e.g. min 2, max 4, a of 500 gives 2 + 1 =
    /// 3.
    /// </summary>
    public static int BetterRandomInt(int min, int max)
    {
        var range = max - min;
        var a =  UnityEngine.Random.Range(0f, 1000f);
        var b = a*range / 1000f;
        return min + Mathf.RoundToInt(b);
    }
	
    public static bool Between(float val, float a, float b) {
        return val >= a && val <= b;
    }
    
    /// <summary>
    /// Returns an empty list when amount is zero or negative.
    /// </summary>
    public static List<int> createNumberList(int amount)
    {
        var numbers = new List<int>();
        for (int i = 0; i < amount; ++i)
        {
            numbers.Add(i);
        }
        return numbers;
    }
    
    /// <summary>
    /// At t = 0 the result is p1 and at t = 1 it is p2; p0 and p3 only shape the curve between
    /// them.
    /// </summary>
    public static Vector2 GetSplinePoint(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, float t)
    {
        float t2 = t * t;
        float t3 = t2 * t;
        float x = 0.5f * ((2.0f * p1.x) + (-p0.x + p2.x) * t + (2.0f * p0.x - 5.0f * p1.x + 4 * p2.x - p3.x) * t2 + (-p0.x + 3.0f * p1.x - 3.0f * p2.x + p3.x) * t3);
        float y = 0.5f * ((2.0f * p1.y) + (-p0.y + p2.y) * t + (2.0f * p0.y - 5.0f * p1.y + 4 * p2.y - p3.y) * t2 + (-p0.y + 3.0f * p1.y - 3.0f * p2.y + p3.y) * t3);
 
        return new Vector2(x, y);
    }


    private class Range
    {
        public Vector2 start;
        public Vector2 end;
 
        public Range(Vector2 _start, Vector2 _end)
        {
            start = _start;
            end = _end;
        }
    }
}
