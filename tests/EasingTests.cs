/*
 * Checks the Easing helpers: every EasingType with each of the three curve functions must start
 * and end on its endpoints and stay within 0..1, and the cubic curve gives 0.5³ = 0.125 going in
 * and 1 − 0.5³ = 0.875 going out. The bounce curve is sampled finely and must land on 1 exactly
 * four times, each dip between landings shallower than the one before.
 */
using System;
using UnityEngine;
using Xunit;

public class EasingTests
{
    static readonly Easing.EasingFunction[] Functions = { Easing.EaseIn, Easing.EaseOut, Easing.EaseInOut };

    [Fact]
    public void EveryCurveStartsAndEndsExactly()
    {
        foreach (EasingType type in Enum.GetValues(typeof(EasingType)))
            foreach (var f in Functions)
            {
                Assert.Equal(2f, Easing.InterpolateFloat(2f, 7f, 0f, type, f, 3, 3), 5);
                Assert.Equal(7f, Easing.InterpolateFloat(2f, 7f, 1f, type, f, 3, 3), 5);
                // Adding .01 in float builds up rounding, so the loop may stop just short of 1;
                // the range allows 1e-5 either way.
                for (float t = 0; t <= 1; t += .01f)
                    Assert.InRange(f(t, type, 4, 2), -1e-5f, 1 + 1e-5f);
            }
        Assert.Equal(new Vector3(1, 2, 3), Easing.VectorEaseInOut(Vector3.zero, new Vector3(1, 2, 3), 1f, EasingType.Cubic));
        Assert.Equal(0.125f, Easing.EaseIn(.5f, EasingType.Cubic), 5);
        Assert.Equal(0.875f, Easing.EaseOut(.5f, EasingType.Cubic), 5);
    }

    [Fact]
    public void BounceLandsThenReboundsLowerEachTime()
    {
        var landings = 0;
        var peaks = new System.Collections.Generic.List<float>();
        float lowest = 1f;
        bool inAir = true;
        // 40001 samples are fine enough that each landing reaches .999 in at least one sample.
        for (int i = 0; i <= 40000; i++)
        {
            float v = Easing.EaseInFloat(i / 40000f, EasingType.Bounce, 3, 2);
            Assert.True(v <= 1f);
            // A landing counts only when the curve was in the air, and it is airborne again only
            // below .99, so noise near 1 is not counted twice; four landings record three dips,
            // and rising minima mean each rebound is lower.
            if (inAir && v >= .999f) { landings++; inAir = false; if (landings > 1) peaks.Add(lowest); lowest = 1f; }
            else if (!inAir && v < .99f) inAir = true;
            lowest = Math.Min(lowest, v);
        }
        Assert.Equal(4, landings);
        Assert.True(peaks[0] < peaks[1] && peaks[1] < peaks[2]);
        Assert.Equal(1f, Easing.EaseInFloat(1f, EasingType.Bounce, 3, 2));
    }
}
