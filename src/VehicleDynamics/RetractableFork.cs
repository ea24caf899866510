/*
 * Variant of Fork whose rigidbody tilt and side shift run mirrored and whose forward shift stays
 * within its own limits instead of being zeroed. It also listens for spawn start, so rigidbody
 * moves pause while a respawn is in progress.
 */
using UnityEngine;
using Zenject;

namespace VehicleDynamics
{
    public class RetractableFork : Fork
    {
        /// <summary>
        /// True from spawn start to completion. Accumulation may still run during that time, but
        /// SetModelTransform zeroes it afterwards.
        /// </summary>
        bool _spawning;

        [Inject]
        private void ResolveInject(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
            _vehicleService.OnStartSpawn += HandleOnStartSpawn;
            _vehicleService.OnCompletedSpawn += HandleOnCompletedSpawn;
        }

        private void HandleOnStartSpawn()
        {
            _spawning = true;
        }

        protected override void HandleOnCompletedSpawn()
        {
            // The base sets the model transform and offset first, so the flag is cleared only
            // after moves have a valid target.
            base.HandleOnCompletedSpawn();
            _spawning = false;
        }

        protected override void MovePhysicFork()
        {
            if (_spawning) return;
            // Tilt is negated for the rigidbody: with 20 degrees accumulated, the fork is computed
            // at -20 degrees, while this object still rotates by +20.
            float s = _acumTranslation.y / Mathf.Cos(-_acumTilt * Mathf.Deg2Rad);

            deltaYZ = new Vector3(_acumTranslation.x, s, Mathf.Sin(-_acumTilt * Mathf.Deg2Rad) * s + _acumTranslation.z);

            _forkRigidbody.MovePosition(_forkLiftModelTransform.TransformPoint(deltaYZ + _forkOffset));
            // The rotation is set directly, without the Slerp easing used by Fork.
            _forkRigidbody.MoveRotation(_forkLiftModelTransform.rotation * Quaternion.Euler(-_acumTilt, 0, 0));
        }

        protected override void GatherInput(out float factorY, out float factorX, out float factorZ, out float factorTilt)
        {
            factorY = liftSpeed * _forkLiftInput * Time.deltaTime;
            factorX = slideShiftSpeed * _forkSlideShiftInput * Time.deltaTime;
            factorZ = forwardShiftSpeed * _forkForwardShiftInput * Time.deltaTime;
            factorTilt = tiltSpeed * _forkTiltInput * Time.deltaTime;
        }

        protected override void CheckLimits(ref float factorY, ref float factorX, ref float factorZ, ref float factorTilt)
        {
            // Side shift is negated before the limit check, so input +1 moves toward negative x
            // and the limits apply to the mirrored value.
            factorX = -factorX;
            if (_acumTranslation.y + factorY > maxLiftLimit || _acumTranslation.y + factorY <= minLiftLimit)
            {
                factorY = 0;
            }
            if (_acumTranslation.x + factorX > maxSlideShiftLimit || _acumTranslation.x + factorX <= minSlideShiftLimit)
            {
                factorX = 0;
            }
            // A forward step that would cross a limit is dropped whole, and the lower limit is
            // excluded.
            if (_acumTranslation.z + factorZ > maxForwardShiftLimit || _acumTranslation.z + factorZ <= minForwardShiftLimit)
            {
                factorZ = 0;
            }
            if (_acumTilt + factorTilt < maxTiltLimit && _acumTilt + factorTilt >= minTiltLimit && factorTilt != 0)
            {
                _acumTilt += factorTilt;
                transform.localRotation = Quaternion.Euler(_acumTilt, 0, 0);
            }
        }

    }
}
