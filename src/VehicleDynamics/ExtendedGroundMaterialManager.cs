/*
 * Wraps the standard VPGroundMaterialManager, links each extended material to its standard ground
 * material, and passes weather, snow, chain and tire pressure changes on to every extended
 * material. Snow takes precedence: weather and chain changes reach the materials only while the
 * snow level is Snow0, but they are always recorded, so a return to Snow0 reapplies the stored
 * weather. InitializationManager fills in the wrapped manager when the field is unset and must run
 * before the lookups that use it. ActivateRumbleEffect takes effect only if it is called before
 * InitializationManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehiclePhysics;
using TellaDor.Services;
using EnvironmentService = TellaDor.Services.EnvironmentService;

namespace VehicleDynamics
{
    [RequireComponent(typeof(VPGroundMaterialManager))]
    public class ExtendedGroundMaterialManager : MonoBehaviour
    {
        [SerializeField]
        private VPGroundMaterialManager groundManager;
        
        /// <summary>
        /// Stays -1 until a weather is recorded; UpdateSnowLevel restores the stored weather only
        /// when this is zero or more.
        /// </summary>
        private float currentWeatherIntensity = -1;
        /// <summary>
        /// Weather to restore when chains come off; UpdateWeatherWithChains never records Chains
        /// here.
        /// </summary>
        private WeatherGroundMaterialData.Weather lastWeather;
        private bool chains;
        /// <summary>
        /// Becomes true once Icy weather has been set; after that, any non-icy weather clears the
        /// chains flag.
        /// </summary>
        private bool chainsSetted;
        private bool rumbleEffectActivated;

        public VPGroundRumbleEffect rumbleEffect;
        
        public List<ExtendedGroundMaterial> extendedGroundMaterials;

        private WeatherGroundMaterialData.Weather currentWeather;

        private EnvironmentService.ThicknessSnowMode currentSnowLevel;

        public GroundMaterial[] GroundMaterials
        {
            get { return groundManager.groundMaterials; }
        }

        public void InitializationManager()
        {
            if (groundManager == null)
            {
                groundManager = GetComponent<VPGroundMaterialManager>();
            }

            InitExtendedList();
        }

        /// <summary>
        /// Recorre la lista extendida mirá como la versión estándar implementa los extendedMat.
        /// </summary>
        private void InitExtendedList()
        {
            foreach (var extendedGroundMaterial in extendedGroundMaterials)
            {
                GroundMaterial groundMaterial = GetGroundMaterial(extendedGroundMaterial.physicMaterial);
                // A rumble effect is attached only when rumble is activated and the extended
                // material asks for one.
                if (rumbleEffectActivated && extendedGroundMaterial.hasRumbleEffect)
                {
                    groundMaterial.rumbleEffect = rumbleEffect;
                }

                extendedGroundMaterial.Setup(groundMaterial);
                // Points the standard material back at its extended entry, so code holding the
                // GroundMaterial can reach the extended data.
                groundMaterial.customData = extendedGroundMaterial;

            }
        }
        
        /// <summary>
        /// Applies the weather at once only while there is no snow, but records it in every case.
        /// With Icy weather and chains on, Icy is applied with chainsEnabled true, then
        /// UpdateWeatherWithChains records Icy as the last weather and switches to Chains at
        /// intensity 0.5. After that, any other weather clears the chains flag without touching the
        /// materials.
        /// </summary>
        public void UpdateWeather(WeatherGroundMaterialData.Weather weather, float intesity, bool changedIntensity = false)
        {
            if (currentSnowLevel == EnvironmentService.ThicknessSnowMode.Snow0)
            {
                UpdateGoundMaterial(weather, intesity, chains, changedIntensity);
            }
            
            currentWeather = weather;
            currentWeatherIntensity = intesity;

            if (currentWeather == WeatherGroundMaterialData.Weather.Icy)
            {
                if (chains)
                {
                    UpdateWeatherWithChains(chains);
                }
                chainsSetted = true;
            }
            else if (chainsSetted)
            {
                chains = false;
            }
        }

        public void UpdateTirePressure(float gripOffset, ExtendedGroundMaterial.GroundCategory[] groundCategories)
        {
            foreach (ExtendedGroundMaterial extendedGroundMaterial in extendedGroundMaterials)
            {
                // An empty array updates nothing; a null array makes Contains throw.
                if (groundCategories.Contains(extendedGroundMaterial.groundCategory))
                {
                    extendedGroundMaterial.UpdateTirePressure(gripOffset);
                }
            }
        }

        /// <summary>
        /// Records the current weather for later restore unless it is already Chains. Turning
        /// chains on changes the weather only while it is Icy, and turning them off restores the
        /// recorded weather; both paths fix intensity at 0.5. Example: Icy with chains on gives
        /// Chains with Icy recorded; turning them off then finds Chains current, keeps Icy recorded
        /// and restores Icy.
        /// </summary>
        public void UpdateWeatherWithChains(bool state)
        {
            chains = state;
            if (currentWeather != WeatherGroundMaterialData.Weather.Chains)
            {
                lastWeather = currentWeather;
            }

            if (chains)
            {
                if (currentWeather == WeatherGroundMaterialData.Weather.Icy)
                {
                    if (currentSnowLevel == EnvironmentService.ThicknessSnowMode.Snow0)
                    {
                        UpdateGoundMaterial(WeatherGroundMaterialData.Weather.Chains, 0.5f, true);
                    }
                    currentWeather = WeatherGroundMaterialData.Weather.Chains;
                    currentWeatherIntensity = 0.5f;
                }
            }
            else
            {
                if (currentSnowLevel == EnvironmentService.ThicknessSnowMode.Snow0)
                {
                    UpdateGoundMaterial(lastWeather, 0.5f);
                }
                currentWeather = lastWeather;
                currentWeatherIntensity = 0.5f;
            }
        }

        public void UpdateSnowLevel(EnvironmentService.ThicknessSnowMode snowLevel)
        {
            // Each snow level applies its own snow weather at intensity 0.5, and Snow0 applies
            // Dry.
            switch (snowLevel)
            {
                case EnvironmentService.ThicknessSnowMode.Snow0:
                    UpdateGoundMaterial(WeatherGroundMaterialData.Weather.Dry, 0.5f);
                    break;
                case EnvironmentService.ThicknessSnowMode.Snow15:
                    UpdateGoundMaterial(WeatherGroundMaterialData.Weather.Snow15, 0.5f);
                    break;
                case EnvironmentService.ThicknessSnowMode.Snow30:
                    UpdateGoundMaterial(WeatherGroundMaterialData.Weather.Snow30, 0.5f);
                    break;
                case EnvironmentService.ThicknessSnowMode.Snow40:
                    UpdateGoundMaterial(WeatherGroundMaterialData.Weather.Snow40, 0.5f);
                    break;
            }

            // Stored after the switch; back at Snow0 with a recorded weather, that weather
            // replaces the Dry just applied.
            currentSnowLevel = snowLevel;
            if (currentSnowLevel == EnvironmentService.ThicknessSnowMode.Snow0 && currentWeatherIntensity >= 0)
            {
                UpdateGoundMaterial(currentWeather, currentWeatherIntensity);
            }
        }

        /// <summary>
        /// Does no snow check, so a direct call overrides the snow precedence that the other update
        /// methods keep.
        /// </summary>
        public void UpdateGoundMaterial(WeatherGroundMaterialData.Weather weather, float intesity, bool chainsEnabled = false, bool changedIntensity = false)
        {
            foreach (var extendedGroundMaterial in extendedGroundMaterials)
            {
                extendedGroundMaterial.SetWeather(weather, intesity, chainsEnabled, changedIntensity);
            }
        }
        
        /// <summary>
        /// Se recupera la estándar.
        /// </summary>
        public GroundMaterial GetGroundMaterial(PhysicMaterial physicMaterial)
        {
            return groundManager.GetGroundMaterial(null, new GroundMaterialHit {physicMaterial = physicMaterial});
        }

        public ExtendedGroundMaterial GetExtendedGroundMaterial(PhysicMaterial physicMaterial)
        {
            return extendedGroundMaterials.FirstOrDefault(w => w.physicMaterial == physicMaterial);
        }
        
        public ExtendedGroundMaterial GetExtendedGroundMaterial(string name)
        {
            return extendedGroundMaterials.FirstOrDefault(w => w.name == name);
        }

        public bool IsValid()
        {
            if (extendedGroundMaterials != null)
            {
                return extendedGroundMaterials.TrueForAll(w => w.IsValid());
            }
            return true;
        }

        public PhysicMaterial[] GetExistentPhysicMaterials()
        {
            // Distinct keeps one entry per physic material, even when several ground materials
            // share it.
            return GroundMaterials.Select(t => t.physicMaterial).Distinct().ToArray();
        }

        public void ActivateRumbleEffect(bool status)
        {
            rumbleEffectActivated = status;
        }
    }
}
