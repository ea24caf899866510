/*
 * Turns requested front, rear and longitudinal differential lock states into writes on the
 * vehicle's data channel, after a random delay and only while the vehicle is slow. The setters
 * only record each request. On each fixed update, if the vehicle base exists and its speed is at
 * most SpeedLimit, every lock whose request differs from its in-progress state starts a coroutine.
 * That coroutine waits two to five seconds, then writes 0 or 1 under the lock's id and updates the
 * engaged flag. InjectDependencies must run first, or fixed updates return at once.
 */
namespace VehicleDynamics.ComponentBasedModel
{
    using System.Collections;
    using UnityEngine;    
    using Zenject;
    using System;
    using VehicleDynamics;

    public class DifferentialLockComponent : BaseVehicleComponent, IDifferentialLock
    {
        private const float SpeedLimit = 0.8333f;
        private const int DifferentialChannel = 2;
        private const int FrontLockDataId = 1;
        private const int RearLockDataId = 2;
        private const int LongLockDataId = 3;
        private VehiclePhysics.VehicleBase _vehicleBase;
        /// <summary>
        /// Requested states, written by the setters and compared with the in-progress states on
        /// each fixed update.
        /// </summary>
        private bool _longLockInput;
        private bool _frontLockInput;
        private bool _rearLockInput;

        /// <summary>
        /// States actually written to the data channel; they trail the requests by the coroutine
        /// delay.
        /// </summary>
        [SerializeField] private bool _longLockEngaged;
        [SerializeField] private bool _frontLockEngaged;
        [SerializeField] private bool _rearLockEngaged;

        /// <summary>
        /// States last handed to a coroutine; a check starts a new coroutine only when the request
        /// differs from these.
        /// </summary>
        private bool _longLockCurrent;
        private bool _frontLockCurrent;
        private bool _rearLockCurrent;

        public bool LongLockEngaged => _longLockEngaged;
        public bool FrontLockEngaged => _frontLockEngaged;
        public bool RearLockEngaged => _rearLockEngaged;
        public bool LongLockInput => _longLockInput;
        public bool ForwardLockInput => _frontLockInput;
        public bool RearLockInput => _rearLockInput;

        public override void InjectDependencies(IContainer container)
        {
            _vehicleBase = container.GetVehicleComponent<Vehicle>().VehicleBase;
        }
        
        public override void OnFixedUpdate()
        {
            // Above the speed limit no new change starts, but coroutines already waiting still
            // finish and write, since they do not re-check speed.
            if (ObjectUtil.IsNull(_vehicleBase) || _vehicleBase.speed > SpeedLimit)
            {
                return;
            }
            CheckLongLock();
            CheckFrontLock();
            CheckRearLock();
        }

        public void SetLongLockActive(bool active)
        {
            _longLockInput = active;
        }

        public void SetFronLockActive(bool active)
        {
            _frontLockInput = active;
        }

        public void SetRearLockActive(bool active)
        {
            _rearLockInput = active;
        }

        /// <summary>
        /// Example: with the request true and the current state false, one coroutine starts and
        /// sets current to true at once, so the following fixed updates return early here.
        /// </summary>
        private void CheckLongLock()
        {
            if (_longLockInput == _longLockCurrent)
            {
                return;
            }
            
            StartCoroutine(EngageLongLock(_longLockInput));
        }

        private void CheckFrontLock()
        {
            if (_frontLockInput == _frontLockCurrent)
            {
                return;
            }
            
            StartCoroutine(EngageFrontLock(_frontLockInput));
        }

        private void CheckRearLock()
        {
            if (_rearLockInput == _rearLockCurrent)
            {
                return;
            }
            
            StartCoroutine(EngageRearLock(_rearLockInput));
        }

        private IEnumerator EngageLongLock(bool engage)
        {
            // Set before the wait so later fixed updates see the change as already in progress; a
            // toggle during the wait starts a second coroutine, and only a coroutine matching the
            // latest request writes the data channel.
            _longLockCurrent = engage;
            yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 5f));
            if (_longLockCurrent != engage)
            {
                yield break;
            }
            // Convert.ToInt32 maps the flag to 1 for engaged and 0 for released.
            _vehicleBase.data.Set(DifferentialChannel, LongLockDataId, Convert.ToInt32(engage));
            _longLockEngaged = engage;
        }

        private IEnumerator EngageFrontLock(bool engage) 
        {
            _frontLockCurrent = engage;
            yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 5f));
            if (_frontLockCurrent != engage)
            {
                yield break;
            }
            _vehicleBase.data.Set(DifferentialChannel, FrontLockDataId, Convert.ToInt32(engage));
            _frontLockEngaged = engage;
        }

        private IEnumerator EngageRearLock(bool engage) 
        {
            _rearLockCurrent = engage;
            yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 5f));
            if (_rearLockCurrent != engage)
            {
                yield break;
            }
            _vehicleBase.data.Set(DifferentialChannel, RearLockDataId, Convert.ToInt32(engage));
            _rearLockEngaged = engage;
        }
    }
}
