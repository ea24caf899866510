/*
 * Binds the deformable terrain service according to the simulator mode and a configuration flag.
 */
using TellaDor.Services.DeformableTerrains;
using UnityEngine;
using Zenject;

namespace Assets.platform.installers
{
    public class DeformableTerrainServiceInstaller : TellaDor.Services.JALTALORMonoInstaller
    {
        [SerializeField] private GameObject _deformableTerrainServicePrefab;
        public override void InstallBindings()
        {
            // In training manager mode a fake operation service is bound instead of the
            // prefab-based one.
            if (SimMode.IsTrainingManagerMode())
            {
                Container.BindInterfacesTo<TellaDor.Services.FakeDeformableTerrainsOperationService>().AsSingle();
            }
            else
            {
                // Otherwise the real service is bound only when the key exists and is true; a
                // missing key or false leaves no deformable terrain binding at all.
                if (Configuration.TryGetValue("Product_Has_DeformableMeshes", out bool isDeformableService) && isDeformableService)
                {
                    Debug.Log("Installing Deformable Terrain Installer");
                    Container.BindInterfacesTo<DeformableTerrainService>().FromComponentInNewPrefab(_deformableTerrainServicePrefab)
                        .AsSingle();
                }
            }
        }
    }
}
