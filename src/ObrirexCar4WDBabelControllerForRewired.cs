/*
 * Uses the car mapping unchanged, since its override only calls the base method.
 */
using UnityEngine;

public class ObrirexCar4WDBabelControllerForRewired : ObrirexCarBabelControllerForRewired
{
    public override void GetInputsFromHardware()
    {
        base.GetInputsFromHardware();
    }
}
