/*
 * Smooths a Vector3 by passing each component through its own DoubleExponentialSmoothing filter.
 * Init must run before Smooth, which otherwise finds no filters. Smooth pushes the current
 * inspector factors into all three filters on every call, so edited factors apply without calling
 * Init again.
 */
using System;
using UnityEngine;

[Serializable]
public class Vector3Smoothing
{
    [Range(0, 1)]
    public float smoothingFactor = 0.2f;

    [Range(0, 1)]
    public float trendSmoothingFactor = 0.01f;

    private DoubleExponentialSmoothing[] noiseFilters;
    private const int VECTOR_LENGTH = 3;

    /// <summary>
    /// Vuelve a dejar a 0 el estado anterior.
    /// </summary>
    public void Init()
    {
        noiseFilters = new DoubleExponentialSmoothing[VECTOR_LENGTH];
        for (int i = 0; i < VECTOR_LENGTH; i++)
        {
            noiseFilters[i] = new DoubleExponentialSmoothing(smoothingFactor, trendSmoothingFactor);
        }
    }

    public Vector3 Smooth(Vector3 rawValue)
    {
        SetFactors();

        rawValue.x = Smooth(noiseFilters[0], rawValue.x);
        rawValue.y = Smooth(noiseFilters[1], rawValue.y);
        rawValue.z = Smooth(noiseFilters[2], rawValue.z);

        // Vector3 is a struct passed by value, so writing its components leaves the caller's
        // vector unchanged.
        return rawValue;
    }

    private float Smooth(ExponentialSmoothing noiseFilter, float rawValue)
    {
        return noiseFilter.Smooth(rawValue);
    }

    private void SetFactors()
    {
        for (int i = 0; i < VECTOR_LENGTH; i++)
        {
            noiseFilters[i].SetSmoothingFactors(smoothingFactor, trendSmoothingFactor);
        }
    }
}
