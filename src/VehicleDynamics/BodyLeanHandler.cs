/*
 * Tilts a motorbike body about its local Z axis toward the lean input, easing the angle at a fixed
 * rate and holding Z at zero while the rider has fallen off.
 */
using UnityEngine;
using TellaDor.Vehicles;
using VehicleDynamics;

namespace VehicleDynamics
{
    public class BodyLeanHandler : BaseUserVehicleBehaviour
    {
        IMotorcycleLean leanController;
        Transform body;
        /// <summary>
        /// Overwritten from the descriptor's bodyMaxLean at init.
        /// </summary>
        public float maxLean;
        IFallOff fallOff;
        float inclination;

        public override void InitWithDependencies(IContainer container)
        {
            leanController = container.GetVehicleComponent<IMotorcycleLean>();
            BodyLeanDescriptor bodyLeanDescriptor = container.GetVehicleComponent<BodyLeanDescriptor>();
            fallOff = container.GetVehicleComponent<IFallOff>();
            body = bodyLeanDescriptor.body;
            maxLean = bodyLeanDescriptor.bodyMaxLean;
        }

        public override void OnUpdate()
        {
            Vector3 currentRotation = body.localRotation.eulerAngles;
            float currentLean = leanController.LeanInput;

            // Moves at most 50 degrees per second toward input × maxLean: with maxLean 30 and
            // input going from 0 to 1, it reaches 30 after 0.6 s. Inclination keeps tracking while
            // the rider is fallen off, so the body returns to it as soon as IsFallOff clears.
            inclination = Mathf.MoveTowards(inclination, currentLean * maxLean, Time.deltaTime * 50);
            // Negated, so positive lean input gives a negative Z rotation; X and Y are kept from
            // the current rotation.
            currentRotation.z = fallOff.IsFallOff ? 0 : -inclination;

            body.localRotation = Quaternion.Euler(currentRotation);
        }
    }
}
