/*
 * Drives every Animator under a passenger object as one unit, forwarding bool, float and integer
 * parameters, poses and state playback to all of them. Animator parameter hashes are built once
 * per process into a static dictionary keyed by the PassengerParameter names, so the enum names
 * must match the Animator parameter names. Init gathers the animators, links itself to the sibling
 * PassengerDescriptor and marks the controller ready, and most other methods expect it to have
 * run. Bool and float changes are also raised as events after they are applied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.Passengers
{
    public class PassengerAnimationController : MonoBehaviour, IPassengerAnimationController
    {
        private Animator[] animators;
        private PassengerDescriptor passenger;

        #region CachedAnimatorParameters
        /// <summary>
        /// Each name doubles as an Animator parameter name: CreateDict hashes the names, and
        /// SetInteger passes them as strings.
        /// </summary>
        public enum PassengerParameter
        {
            AscendingStairs,
            Sitting,
            Validate,
            Speed,
            Pointing,
            Grabbing,
            WalkType,
            Handicap
        }

        public event Action<PassengerParameter, bool> OnBoolParameterChanged;
        public event Action<PassengerParameter, float> OnFloatParameterChanged;

        /// <summary>
        /// Static, so all controllers share it, and only the first CreateDict call fills it.
        /// </summary>
        private static Dictionary<PassengerParameter, int> parameterToHash;

        #endregion CachedAnimatorParameters

        #region Lifecycle

        /// <summary>
        /// Ignores both arguments and calls Init without replaying the last pose.
        /// </summary>
        public void Setup(PassengerDescriptor descriptor, PassengerType type)
        {
            Init(false);
        }

        public void OnEnable()
        {
            // Para que no "teletransporte"
            if (!readyAnimator)
            {
                return;
            }
            // One random normalized time between 0 and 1 is shared by all animators of this
            // passenger, so they stay in step while different passengers start Idle at different
            // offsets.
            var normalizeTime = UnityEngine.Random.Range(0f, 1f);
            foreach (var animator in animators)
            {
                // A transition duration of 0 jumps straight to Idle, and layer -1 lets Unity find
                // the state by name.
                animator.CrossFade("Idle", 0, -1, normalizeTime);
            }
        }

        /// <summary>
        /// Set records this value and SetLastPose replays it; until Set is called it holds Pose's
        /// default value.
        /// </summary>
        private Pose lastPose;
        /// <summary>
        /// Stays false until Init runs; OnEnable and GetFullHash check it because animators is
        /// still null before then.
        /// </summary>
        private bool readyAnimator;

        public void Init(bool forcePropBus = false)
        {
            CreateDict();
            // By default inactive children are skipped, and animators added later are not picked
            // up.
            animators = GetComponentsInChildren<Animator>();
            passenger = GetComponent<PassengerDescriptor>();

            // Registers this controller on the descriptor, so other code reaches the animation
            // through the descriptor.
            passenger.Animation = this;

            readyAnimator = true;

            // Replays lastPose; on a fresh instance that is Pose's default value.
            if (forcePropBus)
            {
                SetLastPose();
            }
            if (passenger._passengerType == PassengerType.Handicapped)
            {
                SetHandicapped();
            }
        }

        private void CreateDict()
        {
            if (parameterToHash != null)
            {
                return;
            }

            parameterToHash = new Dictionary<PassengerParameter, int>();
            foreach (PassengerParameter param in Enum.GetValues(typeof(PassengerParameter)))
            {
                var hash = Animator.StringToHash(param.ToString());
                parameterToHash.Add(param, hash);
            }
        }
        #endregion

        #region PublicAPI

        #region Parameters
        /// <summary>
        /// Animators that are disabled or inactive are skipped and miss this value, but the event
        /// still fires.
        /// </summary>
        public void SetBool(PassengerParameter param, bool value)
        {
            foreach (var anim in animators)
            {
                if (anim.isActiveAndEnabled)
                {
                    anim.SetBool(parameterToHash[param], value);
                }
            }
            if (OnBoolParameterChanged.IsNotNull())
            {
                OnBoolParameterChanged(param, value);
            }
        }

        public void SetFloat(PassengerParameter param, float value)
        {
            foreach (var anim in animators)
            {
                if (anim.isActiveAndEnabled)
                {
                    anim.SetFloat(parameterToHash[param], value);
                }
            }
            // Any positive speed picks a fresh walk type; the upper bound is exclusive for
            // integers, so with 4 walk types the range is 0 to 3.
            if (param == PassengerParameter.Speed && value > 0)
            {
                SetInteger(PassengerParameter.WalkType, UnityEngine.Random.Range(0, passenger._walkTypes));
            }
            if (OnFloatParameterChanged.IsNotNull())
            {
                OnFloatParameterChanged(param, value);
            }
        }

        public void SetInteger(PassengerParameter param, int value)
        {
            foreach (var anim in animators)
            {
                if (anim.isActiveAndEnabled)
                {
                    // Uses the string overload rather than the cached hash, so the name is hashed
                    // on every call.
                    anim.SetInteger(param.ToString(), value);
                }
            }
        }
        #endregion Parameters

        #region Poses
        /// <summary>
        /// Any pose other than Seat stands the passenger up.
        /// </summary>
        public void Set(Pose pose)
        {
            if (pose == Pose.Seat)
            {
                SitDown();
            }
            else
            {
                StandUp();
            }
            lastPose = pose;
        }

        public void SetLastPose()
        {
            if (lastPose == Pose.Seat)
            {
                SitDown();
            }
            else
            {
                StandUp();
            }
        }

        public void SitDown()
        {
            SetBool(PassengerParameter.Sitting, true);
        }

        public void StandUp()
        {
            SetBool(PassengerParameter.Sitting, false);
        }
        #endregion Poses

        #region Parametrized Animations

        #region Halt
        /// <summary>
        /// Waits a random 0 to 1 second before DelayedHalt sets Pointing. Invoke finds the method
        /// by name, so renaming DelayedHalt breaks this.
        /// </summary>
        public void Halt()
        {
            var delay = UnityEngine.Random.Range(0, 1f);
            Invoke("DelayedHalt", delay);
        }
        public void StopHalt()
        {
            SetBool(PassengerParameter.Pointing, false);
        }
        #endregion Halt

        public void Grab()
        {
            SetBool(PassengerParameter.Grabbing, true);
        }

        public void DelayedHalt()
        {
            SetBool(PassengerParameter.Pointing, true);
        }

        public void SetHandicapped()
        {
            SetBool(PassengerParameter.Handicap, true);
        }

        #endregion Parametrized Animations
        #endregion PublicAPI
        /// <summary>
        /// Resets each Animator to its default state and rebinds its animated properties.
        /// </summary>
        public void Rebind()
        {
            foreach (var anim in animators)
            {
                anim.Rebind();
            }
        }

        #region Hashed

        /// <summary>
        /// Returns 0 before Init; otherwise it returns the full path hash of the first animator's
        /// current state on layer 0, which PlayInFixedTime can replay later.
        /// </summary>
        public int GetFullHash()
        {
            if (!readyAnimator)
            {
                return 0;
            }
            return animators[0].GetCurrentAnimatorStateInfo(0).fullPathHash;
        }
        /// <summary>
        /// Jumps every animator to the given state at fixedTime seconds, with layer -1.
        /// </summary>
        public void PlayInFixedTime(int stateNameHash, float fixedTime)
        {
            foreach (var animator in animators)
            {
                animator.PlayInFixedTime(stateNameHash, -1, fixedTime);
            }
        }
        #endregion

        #region For LoadControl Passengers 
        /// <summary>
        /// Turns whole Animator components on or off; SetBool, SetFloat and SetInteger also skip
        /// disabled ones.
        /// </summary>
        public void SetEnable(bool isEnable)
        {
            foreach (var animator in animators)
            {
                animator.enabled = isEnable;
            }
        }

        #endregion
    }
}
