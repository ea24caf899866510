/*
 * Holds the base set of breakdown icons keyed by id and toggles their visibility through image
 * alpha, gated by engine and key state. BreakdownSettings pairs each icon with an Enabled flag
 * that survives hiding. Subclasses extend ShutoffBreakdowns to hide their own icons.
 */
using Breakdown = VehicleDynamics.Breakdown;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;
 
namespace TellaDor.HUD {
    public class BreakdownHandler
    {
        public bool IsEngineRunning { get; set; }
        
        public int KeyState { get; set; } = -1;
        /// <summary>
        /// The icon is visible only while the engine runs or KeyState is 0, so the default KeyState
        /// of -1 with the engine off hides it. The indexer throws KeyNotFoundException for an
        /// unregistered id.
        /// </summary>
        public void SetBreakdownState(VehicleDynamics.Breakdown.Id id, bool value) {
            if (IsEngineRunning || KeyState == 0 && !IsEngineRunning) {
                foreach (var entry in Breakdowns) {
                    if (!entry.Value.Sprite)
                        continue;
                    entry.Value.Enabled = value;
                    SetActive(Breakdowns[id].Sprite, value);
                }
            } else {
                SetActive(Breakdowns[id].Sprite, false);
            }
        }
        public Dictionary<Breakdown.Id, BreakdownSettings> Breakdowns { get; set; } = new Dictionary<Breakdown.Id, BreakdownSettings>();
        public class BreakdownSettings {
            public BreakdownSettings(Image image, bool value) {
                Sprite = image;
                Enabled = value;
            }
            public Image Sprite { get; }
            public bool Enabled { get; set; }
        }
        public virtual void ShutoffBreakdowns() {
            foreach (var kp in Breakdowns) {
                if (kp.Value.Sprite) SetActive(kp.Value.Sprite, false);
            }
        }
 
        /// <summary>
        /// Changes alpha only: the GameObject stays active and its RGB colour is kept.
        /// </summary>
        public void SetActive(Graphic graphic, bool set)
        {
            var color = graphic.color;
            color.a = set ? 1f : 0f;
            graphic.color = color;
        }
    }
}
