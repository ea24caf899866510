/*
 * Double exponential smoothing that tracks both a level and a trend, each blended with its own
 * factor clamped to 0..1; with both factors at 1 the output equals the raw input.
 */
using UnityEngine;

public class DoubleExponentialSmoothing : ExponentialSmoothing
{
    float trendSmoothingFactor;
    float lastTrendSmoothingValue;

    public DoubleExponentialSmoothing()
    {
        SetSmoothingFactor(1.0f);
        SetTrendSmoothingFactor(1.0f);
    }

    public DoubleExponentialSmoothing(float smoothingFactor, float trendSmoothingFactor)
    {
        SetSmoothingFactors(smoothingFactor, trendSmoothingFactor);
    }

    public void SetSmoothingFactors(float smoothingFactor, float trendSmoothingFactor)
    {
        SetSmoothingFactor(smoothingFactor);
        SetTrendSmoothingFactor(trendSmoothingFactor);
    }

    public void SetTrendSmoothingFactor(float trendSmoothingFactor)
    {
        this.trendSmoothingFactor = Mathf.Clamp(trendSmoothingFactor, 0.0f, 1.0f);
    }

    public override float Smooth(float rawValue)
    {
        // The level blends the sample with a prediction of last level plus last trend; for
        // example, factor 0.5, raw 10, last level 4 and trend 2 give 8.
        float smoothingValue = smoothingFactor * rawValue + (1.0f - smoothingFactor) * (lastSmoothingValue + lastTrendSmoothingValue);
        // This uses the level change before lastSmoothingValue is overwritten on the next line.
        // Because both states start at zero, early outputs lag toward zero.
        lastTrendSmoothingValue = trendSmoothingFactor * (smoothingValue - lastSmoothingValue) + (1.0f - trendSmoothingFactor) * lastTrendSmoothingValue;
        lastSmoothingValue = smoothingValue;

        return smoothingValue;
    }
}
