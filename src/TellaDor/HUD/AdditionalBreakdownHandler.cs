/*
 * Drives the HUD icons for four extra vehicle breakdowns and a locked-doors warning on top of the
 * base breakdown handler, by changing image alpha rather than GameObject activity. Each registered
 * id maps to a settings entry holding its image and an Enabled flag, and CurrentId records the
 * last id set, so only that icon can be shown at a time. Icons appear only while the engine runs
 * or KeyState is 0, and are hidden otherwise. A locked-door flash hides the current breakdown on a
 * coroutine and later restores it from the stored flag.
 */
using Breakdown = VehicleDynamics.Breakdown;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;
 
namespace TellaDor.HUD {
    public class AdditionalBreakdownHandler : BreakdownHandler {
        public Dictionary<Breakdown.Id, BreakdownSettings> AdditionalBreakdowns { get; set; } = new Dictionary<Breakdown.Id, BreakdownSettings>();
        public Breakdown.Id CurrentId { get; private set; } = VehicleDynamics.Breakdown.Id.None;
        /// <summary>
        /// Coroutine Service
        /// </summary>
        protected ICoroutineService _coroutineService;
        protected HDES_AdditionalBreakdown _descriptor;
        public AdditionalBreakdownHandler(HDES_AdditionalBreakdown descriptor, ICoroutineService coroutineService) {
            _descriptor = descriptor;
            _coroutineService = coroutineService;
            InitializeAdditionalBreakdowns();
        }

        /// <summary>
        /// Registers exactly these four ids, all initially disabled; Add throws on a repeated key,
        /// so this runs once, from the constructor.
        /// </summary>
        private void InitializeAdditionalBreakdowns() {
            AdditionalBreakdowns.Add(Breakdown.Id.WheelMisalignment, new BreakdownSettings(_descriptor.WheelMisalingnment, false));
            AdditionalBreakdowns.Add(Breakdown.Id.Puncture, new BreakdownSettings(_descriptor.Puncture, false));
            AdditionalBreakdowns.Add(Breakdown.Id.SuspensionFailure, new BreakdownSettings(_descriptor.SuspensionFailure, false));
            AdditionalBreakdowns.Add(Breakdown.Id.ClutchBroken, new BreakdownSettings(_descriptor.ClutchBroken, false));
        }

        /// <summary>
        /// Shows at most one extra breakdown: every other registered icon is hidden, and the
        /// matching one takes value and becomes CurrentId. The guard reduces to IsEngineRunning or
        /// KeyState == 0; with the engine off and KeyState 1, for example, only the requested icon
        /// is hidden, and neither CurrentId nor Enabled changes.
        /// </summary>
        public void SetAdditionalBreakdownState(Breakdown.Id id, bool value) {
            if (IsEngineRunning || KeyState == 0 && !IsEngineRunning) {
                foreach (var entry in AdditionalBreakdowns) {
                    // Entries whose image is missing or destroyed fail Unity's object truth test
                    // and are skipped.
                    if (!entry.Value.Sprite)
                        continue;
                    
                    if (entry.Key != id) {
                        SetActive(entry.Value.Sprite, false);
                    } else {
                        CurrentId = id;
                        SetActive(entry.Value.Sprite, value);
                        entry.Value.Enabled = value;
                    }
                }
            } else if (AdditionalBreakdowns.TryGetValue(id, out var settings)) {
                // Ids not among the four registered ones have nothing to hide.
                SetActive(settings.Sprite, false);
            }
        }

        /// <summary>
        /// Reapplies stored state, for example after a key or engine change: only the CurrentId
        /// entry is shown, and only if its Enabled flag is still true.
        /// </summary>
        public void SetInitialAdditionalBreakdownState() {
            if (IsEngineRunning || KeyState == 0 && !IsEngineRunning) {
                foreach (var entry in AdditionalBreakdowns) {
                    if (!entry.Value.Sprite)
                        continue;
                    if (entry.Key == CurrentId && entry.Value.Enabled) {
                        SetActive(entry.Value.Sprite, true);
                    } else {
                        SetActive(entry.Value.Sprite, false);
                    }
                }
            } else {
                foreach (var s in AdditionalBreakdowns) {
                    SetActive(AdditionalBreakdowns[s.Key].Sprite, false);
                }
            }
        }

        /// <summary>
        /// Showing the warning starts a three-second coroutine owned by this handler, so
        /// StopCoroutines cancels it; hiding the warning starts nothing.
        /// </summary>
        internal void SetLockedDoor(bool value) {
            SetActive(_descriptor.LockedDoors, value);
            if (value) _coroutineService.StartCoroutine(this, LateCall(3, _descriptor.LockedDoors));
        }
 
        /// <summary>
        /// Hides the current breakdown icon first so it does not overlap the door warning. After
        /// the wait it hides the given image and restores the breakdown through
        /// SetAdditionalBreakdownState, which applies the engine and key guard again.
        /// </summary>
        private IEnumerator<float> LateCall(float seconds, Image image) {
            if (AdditionalBreakdowns.TryGetValue(CurrentId, out var hidden) && hidden.Sprite)
                SetActive(hidden.Sprite, false);
            yield return CoroutineUtils.WaitForSeconds(seconds);
            SetActive(image, false);
            // The breakdown is shown again only if it is still enabled after the wait.
            SetAdditionalBreakdownState(CurrentId, AdditionalBreakdowns.TryGetValue(CurrentId, out var current) && current.Enabled);
        }
        /// <summary>
        /// Hides the base breakdowns, then every extra icon and the door warning, without clearing
        /// any Enabled flag, so SetInitialAdditionalBreakdownState can bring the current one back.
        /// </summary>
        public override void ShutoffBreakdowns() {
            base.ShutoffBreakdowns();
            foreach (var keypair in AdditionalBreakdowns) {
                if (keypair.Value.Sprite) {
                    SetActive(keypair.Value.Sprite, false);
                }
            }

            if (_descriptor.LockedDoors) {
                SetActive(_descriptor.LockedDoors, false);
            }
        }

        internal void StopCoroutines() {
            _coroutineService.StopAllCoroutines(this);
        }
    }
}
