using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Chooses the material of a particle system (dust, snow, salt...) for the current
    /// environment: the first configuration whose weathers and daytimes match, else the default
    /// material.
    /// </summary>
    [RequireComponent(typeof(ParticleSystem))]
    public class ParticleSystemEnvironmentConfiguration : MonoBehaviour
    {
        /// <summary>
        /// A material and the environment it is for; an empty list matches every value.
        /// </summary>
        [Serializable]
        public class ParticleSystemMaterialConfiguration
        {
            public Material material;
            public EnvironmentParams.TWeather[] weathers = new EnvironmentParams.TWeather[0];
            public EnvironmentParams.TDaytime[] daytimes = new EnvironmentParams.TDaytime[0];

            public bool Matches(IEnvironmentConfiguration configuration)
            {
                return (weathers == null || weathers.Length == 0 || Array.IndexOf(weathers, configuration.CurrentWeather) >= 0)
                    && (daytimes == null || daytimes.Length == 0 || Array.IndexOf(daytimes, configuration.CurrentDaytime) >= 0);
            }
        }

        public Material defaultMaterial;
        public ParticleSystemMaterialConfiguration[] particleSystemMaterialConfigurations = new ParticleSystemMaterialConfiguration[0];

        public void OnEnvConfiguration(IEnvironmentConfiguration environmentConfiguration)
        {
            var particleRenderer = GetComponent<Renderer>();
            if (ObjectUtil.IsNull(particleRenderer) || environmentConfiguration == null)
                return;

            Material material = defaultMaterial;
            foreach (var configuration in particleSystemMaterialConfigurations)
            {
                if (ObjectUtil.IsNotNull(configuration.material) && configuration.Matches(environmentConfiguration))
                {
                    material = configuration.material;
                    break;
                }
            }

            if (ObjectUtil.IsNotNull(material))
                particleRenderer.sharedMaterial = material;
        }
    }
}
