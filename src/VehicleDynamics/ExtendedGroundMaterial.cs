/*
 * Wraps a VehiclePhysics GroundMaterial so that its grip and drag follow the current weather.
 * Setup stores the live material and an untouched copy. SetWeather then rewrites grip and drag
 * from the matching weather entry, blended with the dry entry by intensity, and adds back the tyre
 * grip offset through UpdateTirePressure. A snapshot of the last values taken without chains lets
 * icy grip and drag be restored when chains are removed. Setup must run before SetWeather, which
 * writes into the material that Setup stores.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    [System.Serializable]
    public class ExtendedGroundMaterial
    {
        public enum GroundCategory
        {
            Road,
            Trail,
            Sand,
            Wadding,
            Grass,
            Ice
        }

        public string name;
        public PhysicMaterial physicMaterial;
        [Range(0,1)] public float rough;

        public List<WeatherGroundMaterialData> weathers;
        public bool hasRumbleEffect;
        public GroundCategory groundCategory;
        
        /// <summary>
        /// SetWeather writes into this live material; the copy below keeps its starting grip and
        /// drag for weathers that have no entry.
        /// </summary>
        private GroundMaterial groundMaterial;
        private GroundMaterial groundMaterialWithoutModifying;

        private GroundMaterial lastGroundMaterial;
        /// <summary>
        /// Last grip offset, clamped at zero, added again after every weather change.
        /// </summary>
        private float _gripOffset;

        /// <summary>
        /// Chain state passed to the previous SetWeather call, used to detect chains being removed.
        /// </summary>
        private bool chainsWasEnabled;

        public void Setup(GroundMaterial groundMaterial)
        {
            this.groundMaterial = groundMaterial;
            groundMaterialWithoutModifying = GroundUtils.Copy(groundMaterial);
            lastGroundMaterial = new GroundMaterial();
        }

        public void SetWeather(WeatherGroundMaterialData.Weather weather, 
            float intensity, bool chainsEnabled = false, bool changedIntensity = false)
        {
            WeatherGroundMaterialData weatherData = weathers.FirstOrDefault(w=>w.weather == weather);
            WeatherGroundMaterialData weatherDry = weathers.FirstOrDefault(w=>w.weather == WeatherGroundMaterialData.Weather.Dry);

            if (weatherData != null)
            {
                // Chains were just removed on ice at an unchanged intensity, so the snapshot from
                // before the chains is put back instead of being recomputed.
                if (chainsWasEnabled && !chainsEnabled && !changedIntensity &&
                    weatherData.weather == WeatherGroundMaterialData.Weather.Icy)
                {
                    groundMaterial.grip = lastGroundMaterial.grip;
                    groundMaterial.drag = lastGroundMaterial.drag;

                }
                else if (weatherDry != null)
                {
                    // Linear blend toward dry values: with intensity 0.5, weather grip 0.4 and dry
                    // grip 1.0, grip = 0.5*0.4 + 0.5*1.0 = 0.7.
                    groundMaterial.grip = intensity * weatherData.GetGrip(intensity) +
                                          (1 - intensity) * weatherDry.GetGrip(intensity);
                    groundMaterial.drag = intensity * weatherData.GetDrag() +
                                          (1 - intensity) * weatherDry.GetDrag();
                }
                else
                {
                    groundMaterial.grip = weatherData.GetGrip(intensity);
                    groundMaterial.drag = weatherData.GetDrag();
                }
            }
            else
            {
                // No entry exists for this weather, so the values saved in Setup are used.
                groundMaterial.grip = groundMaterialWithoutModifying.grip;
                groundMaterial.drag = groundMaterialWithoutModifying.drag;
            }
            
            // Grip was just overwritten, so the stored offset is added on top again.
            UpdateTirePressure(_gripOffset);

            chainsWasEnabled = chainsEnabled;
            
            // The snapshot is updated only without chains or when the intensity changed. This
            // keeps the pre-chain values available for the restore above. The tyre offset is left
            // out, because it is added again after the restore.
            if (!chainsWasEnabled | changedIntensity)
            {
                lastGroundMaterial.grip = groundMaterial.grip - _gripOffset;
                lastGroundMaterial.drag = groundMaterial.drag;
            }
        }

        public bool IsValid()
        {
            // A missing list counts as valid; HashSet.Add returns false on a repeat, so any
            // duplicate weather makes the result false.
            if (weathers == null) return true;

            //No duplicates
            HashSet<WeatherGroundMaterialData.Weather> weatherSet = new HashSet<WeatherGroundMaterialData.Weather>();
            return !weathers.Where(w => !weatherSet.Add(w.weather)).Any();
        }

        internal void UpdateTirePressure(float gripOffset)
        {
            // Only the stored offset is clamped at zero; grip receives the value exactly as
            // passed.
            _gripOffset = gripOffset < 0 ? 0 : gripOffset;
            groundMaterial.grip += gripOffset;
        }
    }
}
