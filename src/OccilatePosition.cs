/*
 * Moves this object back and forth each frame from a coroutine started in Start, which always uses
 * the sine mode with a scale of 0.01. Sine mode adds a vertical offset to the local position,
 * while cosine mode replaces the world position outright.
 */
using System.Collections;
using UnityEngine;

public class OccilatePosition : MonoBehaviour
{
    public enum OccilationFuntion
    {
        Sine,
        Cosine
    }


    public void Start()
    {
        StartCoroutine(Oscillate(OccilationFuntion.Sine, 0.01f));
    }

    IEnumerator Oscillate(OccilationFuntion method, float scalar)
    {
        // The loop never ends, so it runs until the object is destroyed or disabled.
        while (true)
        {
            // The offset is added every frame, so the position follows the accumulated sine: with
            // scalar 0.01 each step moves at most 0.01 units up or down.
            if (method == OccilationFuntion.Sine)
                transform.localPosition += new Vector3(0, ((Mathf.Sin(Time.time)) * scalar), 0);

            else if (method == OccilationFuntion.Cosine)
                transform.position = new Vector3((Mathf.Cos(Time.time) * scalar), 0, 0);

            // Waits for the end of each rendered frame, so the step size depends on the frame
            // rate.
            yield return new WaitForEndOfFrame();
        }

    }
}
