/*
 * Produces a slowly varying signal by sampling Perlin noise along the x axis and advancing the
 * sample point by Step on each call to Sample. Optional noise adds a uniform random value of up to
 * noiseStrength, with a random sign, with probability noiseProbability. The seed only sets the
 * starting x.
 */
using UnityEngine;

public class SignalGenerator
{
    private float value;
    private float noise;
    private bool hasNoise;
    private float noiseProbability;
    private float noiseStrength;
    private float perlinNoiseCount;

    public float Step { get; set; }

    public SignalGenerator(int seed)
    {
        perlinNoiseCount = seed;
        Step = 0.01f;
    }

    public SignalGenerator() : this(Random.Range(0, 100))
    {

    }

    public void HasNoise(bool hasNoise, float noiseProbability = 0.7f, float noiseStrength = 0.1f)
    {
        this.hasNoise = hasNoise;
        if (hasNoise)
        {
            this.noiseProbability = noiseProbability;
            this.noiseStrength = noiseStrength;
        }
        else
        {
            this.noiseProbability = 0;
            this.noiseStrength = 0;
        }
    }

    public float Sample()
    {
        value = Mathf.PerlinNoise(perlinNoiseCount, 0f);

        noise = 0f;

        if (hasNoise && Random.value < noiseProbability)
        {
            // With the defaults 0.7 and 0.1, about 70% of samples are shifted by up to ±0.1.
            noise = Random.value;

            noise *= noiseStrength;
            var sgn = Random.value > 0.5f ? 1 : -1;
            noise = sgn * noise;
        }

        perlinNoiseCount += Step;
        return value + noise;
    }
}
