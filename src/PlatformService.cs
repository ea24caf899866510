/*
 * Drives a 3-DOF motion platform through SMK3DOFHandler. StartPlatform runs an initialization
 * coroutine that polls the device status and reports the result through the callback. Pitch and
 * acceleration updates are converted into the device's [0,1] range and cached. Every update sends
 * all five cached values, so changing one group resends the last values of the other.
 */
using System.Collections.Generic;
using UnityEngine;
using TellaDor.Services;
using Zenject;
using System;

public class PlatformService : IPlatformService
    {
        [Inject]
        private ICoroutineService coroutineService = null;
        #region Fields

        private bool isActive = false;
        /// <summary>
        /// 0.5 is the midpoint of the device range, so both pitch and acceleration start neutral
        /// until the first update arrives.
        /// </summary>
        private Vector2 _pitch = new Vector2(0.5f, 0.5f);
        private Vector3 _acceleration = new Vector3(0.5f, 0.5f, 0.5f);
        private int _modePlatform;

        #endregion

        public void StartPlatform(Action<bool> startedAction, int mode)
        {
            _modePlatform = mode;
            coroutineService.StartCoroutine(this, InitPlatform(startedAction));
        }

        public int InitStatusCode { get { return SMK3DOFHandler.Init3DOFCode; } }

        private IEnumerator<float> InitPlatform(Action<bool> startedAction)
        {
            // If initialization fails, the callback gets false at once, with no polling.
            if (!SMK3DOFHandler.Initialize3DOF())
            {
                startedAction(false);
                yield break;
            }

            bool activated = false;
            // The status is read before each yield, up to ten times. If no read is non-zero, the
            // callback gets false and isActive stays false.
            for (int i = 0; i < 10; i++)
            {
                if (SMK3DOFHandler.GetStatus3DOF(0) != 0)
                {
                    activated = true;
                    break;
                }
                yield return 0f;
            }

            // In mode 0, command 1 is sent after polling, whatever the poll result was.
            if (_modePlatform == 0)
                SMK3DOFHandler.SendCommand3DOF(1, 0);

            isActive = activated;
            startedAction(activated);
        }

        public void SetPlatformState(int value)
        {
            coroutineService.StartCoroutine(this, MovePlatform(value));
        }

        private IEnumerator<float> MovePlatform(int value)
        {
            if (!SMK3DOFHandler.Initialize3DOF())
            {
                yield break;
            }

            // Sends the command up to ten times, two yields apart, stopping once the status reads
            // non-zero.
            for (int i = 0; i < 10; i++)
            {
                SMK3DOFHandler.SendCommand3DOF(value, 0);
                yield return 0f;
                yield return 0f;
                if (SMK3DOFHandler.GetStatus3DOF(0) != 0.0f)
                {
                    break;
                }
            }

        }

        public bool IsPlatfomInitialized()
        {
            return isActive;
        }

        public void StopPlatform()
        {
            SMK3DOFHandler.Close3DOF();
        }

        public void ToInitialPosition()
        {
            // The assignments inside the argument list also reset the cached fields to 0.5, so
            // later partial updates resend neutral for the other group.
            SMK3DOFHandler.UpdateMotion3DOF(_pitch.x = .5f, _pitch.y = .5f, _acceleration.x = .5f, _acceleration.y = .5f, _acceleration.z = .5f);
        }
        #region Pitch


        public void UpdatePitch(float roll, float pitch)
        {
            UpdatePitch(new Vector2(roll, pitch));
        }

        private void UpdatePitch(Vector2 pitch)
        {
            // Roll goes to x and pitch to y, each mapped from [-1,1] onto [0,1].
            _pitch = OutputTo3DofConverter.To3DofPitch(pitch);

            UpdateMotion();
        }

        #endregion

        #region Acceleration

        public void UpdateAcceleration(float x, float y, float z)
        {
            UpdateAcceleration(new Vector3(x, y, z));
        }

        public void UpdateAcceleration(Vector3 acceleration)
        {
            // The axes are reordered: output x is the negated input z, y is input x, and z is
            // input y. Example: an input of (0,0,1) gives x=0.
            _acceleration = OutputTo3DofConverter.To3DofAcceleration(acceleration);

            UpdateMotion();
        }

        #endregion

        private void UpdateMotion()
        {
            SMK3DOFHandler.UpdateMotion3DOF(_pitch.x, _pitch.y, _acceleration.x, _acceleration.y, _acceleration.z);
        }

        public Vector3 GetCurrentAcceleration()
        {
            // Reverses the To3Dof mapping, so with linear scaling a cached neutral (0.5,0.5,0.5)
            // comes back as (0,0,0).
            return OutputTo3DofConverter.ToVehicleAcceleration(_acceleration);
        }

        public void PlayRumble(RumbleType type, float intensity)
        {
            SMK3DOFHandler.PlayRumble3DOF(type.Value, intensity);
        }

        public void StopRumble()
        {
            SMK3DOFHandler.StopRumble3DOF();
        }
    }
