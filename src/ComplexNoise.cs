/*
 * Produces a one-dimensional noise value from a position x by blending a sine wave and a Perlin
 * wave, each mapped to the range 0 to amplitude. The outer Update drives both waves with the same
 * x and weights them by sinPercentage and noisePercentage. When doSquare is set, a thresholded
 * Perlin wave then multiplies the blend by either zero or its amplitude.
 */
using UnityEngine;

[System.Serializable]
public class ComplexNoise
{
    const float PI_2 = Mathf.PI * 2.0f;

    [System.Serializable]
    public abstract class Wave
    {
        public float amplitude = 1.0f;
        public float frecuency = 6.0f;
        public float phase;

        public float value = 0;

        public abstract void Update(float x);
    }

    [System.Serializable]
    public class Sin : Wave
    {
        public override void Update(float x)
        {
            value = Mathf.Sin(PI_2 * frecuency * x + phase); //Sin from -1 to 1
            value = (value + 1.0f) / 2; //Conver from -1 to 1, to 0 to 1
            value *= amplitude; //Apply amplitude 
        }
    }

    [System.Serializable]
    public class Perlin : Wave
    {
        public override void Update(float x)
        {
            value = Mathf.PerlinNoise(frecuency * x + phase, 0) * amplitude; //Perlin noise from 0 to 1
        }
    }

    [System.Serializable]
    public class Square : Wave
    {
        public float threshold = 0.5f;

        public float rawValue = 0;

        public override void Update(float x)
        {
            rawValue = Mathf.PerlinNoise(frecuency * x + phase, 0); //Usamos un cuadrado de perlin
            // rawValue holds the continuous sample before thresholding; for example, 0.62 against
            // a threshold of 0.5 gives value equal to amplitude.
            value = (rawValue >= threshold ? 1.0f : 0.0f); //A cuadrado binario
            value *= amplitude; //Aplicamos amplitud
        }
    }

    public Sin sinWave;
    public Perlin perlinWave;
    public Square squareWave;

    public bool doSquare;

    [Header("Final Settings")]
    public float sinPercentage = 0.5f;

    public float noisePercentage = 0.5f;

    public float finalValue;

    public void Update(float x)
    {
        sinWave.Update(x);
        perlinWave.Update(x);

        // The weights are not normalised, so with amplitude 1 the defaults of 0.5 and 0.5 stay
        // within 0 to 1, but larger weights can exceed 1.
        finalValue = perlinWave.value * noisePercentage + sinWave.value * sinPercentage;

        if (doSquare)
        {
            // The square wave is updated only on this path, so its value is left stale while
            // doSquare is false.
            squareWave.Update(x);
            finalValue *= squareWave.value;
        }
    }
}
