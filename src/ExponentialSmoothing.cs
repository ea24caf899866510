/*
 * Single exponential smoothing: each Smooth call blends the new sample with the previous output by
 * a factor clamped to 0..1, starting from a previous output of zero.
 */
using UnityEngine;

public class ExponentialSmoothing
{
    protected float smoothingFactor;
    protected float lastSmoothingValue;

    public ExponentialSmoothing()
    {
        SetSmoothingFactor(1.0f);
    }

    public ExponentialSmoothing(float smoothingFactor)
    {
        SetSmoothingFactor(smoothingFactor);
    }

    public void SetSmoothingFactor(float smoothingFactor)
    {
        this.smoothingFactor = Mathf.Clamp(smoothingFactor, 0.0f, 1.0f);
    }

    public virtual float Smooth(float rawValue)
    {
        // For example, factor 0.25, raw 8 and last 4 give 5, while a factor of 0 keeps returning
        // the stored value.
        float smoothingValue = smoothingFactor * rawValue + (1.0f - smoothingFactor) * lastSmoothingValue;
        lastSmoothingValue = smoothingValue;

        return smoothingValue;
    }
}
