// Stand-in for Vegetation Studio Pro (AwesomeTechnologies): vegetation systems and baked storage that keep settings and draw nothing.
using System.Collections.Generic;
using UnityEngine;

namespace AwesomeTechnologies.Vegetation.PersistentStorage
{
    public class PersistentVegetationStoragePackage : ScriptableObject { }

    public class PersistentVegetationStorage : MonoBehaviour
    {
        public PersistentVegetationStoragePackage PersistentVegetationStoragePackage;
        public void SetPersistentVegetationStoragePackage(PersistentVegetationStoragePackage package) { PersistentVegetationStoragePackage = package; }
    }
}

namespace AwesomeTechnologies.VegetationSystem
{
    public class VegetationSettings
    {
        public float AdditionalBillboardDistance, AdditionalTreeMeshDistance, PlantDistance = 1f, GrassDensity = 1f, PlantDensity = 1f, TreeDensity = 1f;
    }

    public class VegetationCell { }

    public class EnvironmentSettings
    {
        public float SnowAmount;
    }

    public class VegetationSystemPro : MonoBehaviour
    {
        public VegetationSettings VegetationSettings = new VegetationSettings();
        public EnvironmentSettings EnvironmentSettings = new EnvironmentSettings();
        public void RefreshMaterials() { }
        public AwesomeTechnologies.Vegetation.PersistentStorage.PersistentVegetationStorage PersistentVegetationStorage;
        public Component SelectedWindZone;
        public List<VegetationCell> VegetationCellList = new List<VegetationCell>();
        public void SpawnVegetationCell(VegetationCell cell) { }
    }
}

namespace AwesomeTechnologies.VegetationStudio
{
    public class VegetationStudioManager : MonoBehaviour
    {
        public static VegetationStudioManager Instance { get; private set; }
        public static Component SunDirectionalLight { get; private set; }
        private void Awake() { Instance = this; }
        public static void SetSunDirectionalLight(Component light) { SunDirectionalLight = light; }
        private static readonly List<Camera> cameras = new List<Camera>();
        /// <summary>
        /// Both flags are ignored in this stub, which only lists the camera once. Vegetation Studio
        /// Pro uses them to set how it renders for that camera.
        /// </summary>
        public static void AddCamera(Camera camera, bool noFrustumCulling = false, bool renderDirectToCamera = false) { if (!cameras.Contains(camera)) cameras.Add(camera); }
        public static void RemoveCamera(Camera camera) { cameras.Remove(camera); }
        public List<AwesomeTechnologies.VegetationSystem.VegetationSystemPro> VegetationSystemList = new List<AwesomeTechnologies.VegetationSystem.VegetationSystemPro>();
    }
}
