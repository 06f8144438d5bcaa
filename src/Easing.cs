using System;

/// <summary>
/// Easing equations: t the time, b the start value, c the change and d the duration.
/// </summary>
public class Easing
{
    public static double ExpoEaseIn(double t, double b, double c, double d)
    {
        return (t == 0) ? b : c * Math.Pow(2, 10 * (t / d - 1)) + b;
    }

    public static double BounceEaseIn(double t, double b, double c, double d)
    {
        return c - BounceEaseOut(d - t, 0, c, d) + b;
    }

    public static double BounceEaseOut(double t, double b, double c, double d)
    {
        if ((t /= d) < (1 / 2.75))
            return c * (7.5625 * t * t) + b;
        else if (t < (2 / 2.75))
            return c * (7.5625 * (t -= (1.5 / 2.75)) * t + .75) + b;
        else if (t < (2.5 / 2.75))
            return c * (7.5625 * (t -= (2.25 / 2.75)) * t + .9375) + b;
        else
            return c * (7.5625 * (t -= (2.625 / 2.75)) * t + .984375) + b;
    }
}
