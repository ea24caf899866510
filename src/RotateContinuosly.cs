using UnityEngine;
using Zenject;
using TellaDor.Services;

public class RotateContinuosly : MonoBehaviour
{
   public float rotationsPerMinute;

    // Update is called once per frame
    void Update()
    {
        // Multiplying rotations per minute by 6 gives degrees per second, since 360 divided by 60
        // is 6; for example 10 rpm turns 60 degrees each second.
        transform.Rotate(0.0f, (6 * rotationsPerMinute)*Time.deltaTime, 0.0f);
    }

}
