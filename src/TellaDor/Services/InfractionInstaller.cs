/*
 * Binds the infraction service implementation for the current simulator mode, then binds one
 * Infractions prefab under the id "infractions" and a factory for Infractions. The choice reads
 * the static SimMode and Configuration from the base installer, so both must be assigned before
 * InstallBindings runs or the calls throw.
 */
namespace TellaDor.Services
{
    using global::Zenject;
    using TellaDor.Services.Infraction;
    using UnityEngine;

    /// <summary>
    /// Standard installer for any simulator mode inheriting from <see cref="JALTALORMonoInstaller"/>
    /// </summary>
    public class InfractionInstaller : JALTALORMonoInstaller
    {
        /// <summary>
        /// Serializable so Unity can store the four prefab references on the installer.
        /// </summary>
        [System.Serializable]
        public class Settings
        {
            public Infractions infractionServicePrefab;
            public Infractions algoryxInfractionServicePrefab;
            public Infractions machineryInfractionServicePrefab;
            public Infractions emptyInfractionServicePrefab;
        }

        public Settings settings;

        [SerializeField]
        private GameObject _replayInfractionService = null;

        public override void InstallBindings()
        {
            //////////////////////////////////////////
            /// Infractions
            ////////////////////////////////////////    
            if (SimMode.IsInstructorMode())
            {
                Container.BindInterfacesTo<PIInfractionService>().AsSingle();
            }
            else if (SimMode.IsReplayMode())
            {
                // Replay mode takes its service from a component on a new instance of the
                // serialized prefab, not from a plain constructor.
                Container.BindInterfacesTo<ReplayInfractionService>().FromComponentInNewPrefab(this._replayInfractionService).AsSingle();
            }
            else
            {
                Container.BindInterfacesTo<InfractionService>().AsSingle();
            }          

            // Only Simulation mode gets a real prefab, and the Algorix flag wins over deformable
            // meshes. A missing key counts as false, so with Algorix_Enabled absent and
            // Product_Has_DeformableMeshes true, the machinery prefab is bound.
            if (SimMode.Mode == TellaDor.SimulatorModes.MachineModes.Simulation)
            {
                bool hasAlgoryx;
                if (Configuration.TryGetValue(key: "Algorix_Enabled", out hasAlgoryx) && hasAlgoryx)
                {
                    Container.BindInstance(settings.algoryxInfractionServicePrefab).WithId("infractions");
                }
                else
                {
                    bool hasMachinery;
                    if (Configuration.TryGetValue(key: "Product_Has_DeformableMeshes", out hasMachinery) && hasMachinery)
                    {
                        Container.BindInstance(settings.machineryInfractionServicePrefab).WithId("infractions");
                    }
                    else
                    {
                        Container.BindInstance(settings.infractionServicePrefab).WithId("infractions");
                    }
                }
            }
            else
            {
                // Every other mode binds the empty prefab, so the "infractions" id still has a
                // binding.
                Container.BindInstance(settings.emptyInfractionServicePrefab).WithId("infractions");
            }

            Container.BindIFactory<Infractions>().FromFactory<InfractionFactory>();
        }
    }
}
