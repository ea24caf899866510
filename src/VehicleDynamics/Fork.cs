/*
 * Drives the fork on each physics step once spawn setup is done. Inputs become per-step deltas,
 * are checked against the limits, and are added to the accumulated translation. That translation
 * is then applied to the fork rigidbody relative to the vehicle model. Zenject injection
 * subscribes the fork to the spawn-completed event that performs the setup.
 */
using UnityEngine;
using Zenject;

namespace VehicleDynamics
{
    public class Fork : ForkBase
    {
        [Inject]
        private void ResolveInject(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
            _vehicleService.OnCompletedSpawn += HandleOnCompletedSpawn;
            // The lights start on, and their state is applied to the child lights at spawn.
            TinesLights = true;
        }

        /// <summary>
        /// Recogemos la entrada para calcular la suma de movimientos del mástil segun la velocidad determinada y los topes máximos asignados
        /// </summary>
        private void FixedUpdate()
        {
            // Before the first spawn the model transform is null, so moving the rigidbody would
            // throw.
            if (!_readyToUpdate)
            {
                return;
            }

            float factorY, factorX, factorZ, factorTilt;
            GatherInput(out factorY, out factorX, out factorZ, out factorTilt);
            CheckLimits(ref factorY, ref factorX, ref factorZ, ref factorTilt);

            Vector3 newTranslation = new Vector3(factorX, factorY, factorZ);

            /*Calculating if ELEMENT is MOVING in some direction*/
            IsLifting = (factorY != 0);
            IsTitling = (factorTilt != 0);
            IsSideShifting = (factorX != 0);
            IsForwardShifting = (factorZ != 0);

            _acumTranslation += newTranslation;

            MovePhysicFork();

            // Each value eases toward the accumulated amount divided by its max limit; for
            // example, 0.5 against a 2.0 lift limit gives 0.25. Tilt eases toward raw degrees.
            Lift = Mathf.Lerp(Lift, _acumTranslation.y / maxLiftLimit, lerpFactor * Time.deltaTime);
            SideShift = Mathf.Lerp(SideShift, _acumTranslation.x / maxSlideShiftLimit, lerpFactor * Time.deltaTime);
            ForwardShift = Mathf.Lerp(ForwardShift, _acumTranslation.z / maxForwardShiftLimit, lerpFactor * Time.deltaTime);
            Tilt = Mathf.Lerp(Tilt, _acumTilt, lerpFactor * Time.deltaTime);
        }

        protected virtual void MovePhysicFork()
        {
            // Lift runs along the tilted mast: y 1 at 60 degrees gives s 2 and a forward offset of
            // sin 60 × 2 ≈ 1.73.
            float s = _acumTranslation.y / Mathf.Cos(_acumTilt * Mathf.Deg2Rad);

            deltaYZ = new Vector3(_acumTranslation.x, s, Mathf.Sin(_acumTilt * Mathf.Deg2Rad) * s + _acumTranslation.z);

            _forkRigidbody.MovePosition(_forkLiftModelTransform.TransformPoint(deltaYZ + _forkOffset));
            var currentRotation = _forkRigidbody.rotation;
            // Slerp clamps its fraction to 1, so whenever 1000 × deltaTime exceeds 1 the rotation
            // goes straight to the target.
            _forkRigidbody.MoveRotation(Quaternion.Slerp(currentRotation, _forkLiftModelTransform.rotation * Quaternion.Euler(_acumTilt, 0, 0), 1000 * Time.deltaTime));
        }

        protected override void CheckLimits(ref float factorY, ref float factorX, ref float factorZ, ref float factorTilt)
        {
            // A step that would cross a limit is dropped whole rather than clamped, and the lower
            // limit itself is excluded.
            if (_acumTranslation.y + factorY > maxLiftLimit || _acumTranslation.y + factorY <= minLiftLimit)
            {
                factorY = 0;
            }
            if (_acumTranslation.x + factorX > maxSlideShiftLimit || _acumTranslation.x + factorX <= minSlideShiftLimit)
            {
                factorX = 0;
            }
            // Forward shift is always zeroed here, so z comes only from tilt.
            factorZ = 0;

            // Tilt is applied here by rotating this object; the upper bound is excluded.
            if (_acumTilt + factorTilt < maxTiltLimit && _acumTilt + factorTilt >= minTiltLimit && factorTilt != 0)
            {
                _acumTilt += factorTilt;
                transform.localRotation = Quaternion.Euler(_acumTilt, 0, 0);
            }
        }

    }
}
