/*
 * Debug window for adjusting Vegetation Studio draw distances and densities at runtime. DoStart
 * copies the current values of the first vegetation system into the slider fields. The sliders
 * change only those fields, and nothing reaches the scene until Reload passes them to the
 * vegetation service. A separate button turns every vegetation system on or off.
 */
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class VegetationWindow : BaseWindow
    {
        [Inject]
        IVegetationService vegetationService;

        private Vector2 scroll = new Vector2(250, 362);
        private Vector2 size = new Vector2(250, 200);

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void DoStart()
        {
            LoadValues();
        }

        /// <summary>
        /// Reads only VegetationSystemList[0]; the settings of any other system are not used as
        /// starting slider values.
        /// </summary>
        private void LoadValues()
        {
            fBillboardDistance = AwesomeTechnologies.VegetationStudio.VegetationStudioManager.Instance.VegetationSystemList[0].VegetationSettings.AdditionalBillboardDistance;
            fTreeDistance = AwesomeTechnologies.VegetationStudio.VegetationStudioManager.Instance.VegetationSystemList[0].VegetationSettings.AdditionalTreeMeshDistance;
            fVegetationDistance = AwesomeTechnologies.VegetationStudio.VegetationStudioManager.Instance.VegetationSystemList[0].VegetationSettings.PlantDistance;
            fPlantDensity = AwesomeTechnologies.VegetationStudio.VegetationStudioManager.Instance.VegetationSystemList[0].VegetationSettings.PlantDensity;
            fTreeDensity = AwesomeTechnologies.VegetationStudio.VegetationStudioManager.Instance.VegetationSystemList[0].VegetationSettings.TreeDensity;
            fGrassDensity = AwesomeTechnologies.VegetationStudio.VegetationStudioManager.Instance.VegetationSystemList[0].VegetationSettings.GrassDensity;
        }

        /// <summary>
        /// Distances and densities are sent in two separate calls, and each call takes its
        /// arguments in its own order.
        /// </summary>
        private void SetValues()
        {
            vegetationService.UpdateVegetationDistances(fVegetationDistance, fTreeDistance, fBillboardDistance);
            vegetationService.UpdateVegetationDensity(fTreeDensity, fPlantDensity, fGrassDensity);
        }

        protected override void PrintWindow()
        {
            scroll = GUILayout.BeginScrollView(scroll);
            // Flips enabled on each system, so despite the label, a second press turns vegetation
            // back on.
            if(GUILayout.Button("Disable Vegetation"))
            {
                foreach (AwesomeTechnologies.VegetationSystem.VegetationSystemPro v in AwesomeTechnologies.VegetationStudio.VegetationStudioManager.Instance.VegetationSystemList)
                    v.enabled = !v.enabled;
            }
            GUILayout.BeginHorizontal();
            GUILayout.BeginVertical();
            GUILayout.Label(string.Format("VegetationDistance: {0}", fVegetationDistance));
            // Slider ranges: vegetation and tree distances go from 0 to 1000, billboard distance
            // from 0 to 20000, and the three densities from 0 to 1.
            fVegetationDistance = GUILayout.HorizontalSlider(fVegetationDistance, 0, 1000);
            GUILayout.Label(string.Format("TreeDistance: {0}", fTreeDistance));
            fTreeDistance = GUILayout.HorizontalSlider(fTreeDistance, 0, 1000);
            GUILayout.Label(string.Format("BillboardDistance: {0}", fBillboardDistance));
            fBillboardDistance = GUILayout.HorizontalSlider(fBillboardDistance, 0, 20000);

            GUILayout.Label(string.Format("PlantDensity: {0}", fPlantDensity));
            fPlantDensity = GUILayout.HorizontalSlider(fPlantDensity, 0, 1);
            GUILayout.Label(string.Format("TreeDensity: {0}", fTreeDensity));
            fTreeDensity = GUILayout.HorizontalSlider(fTreeDensity, 0, 1);
            GUILayout.Label(string.Format("GrassDensity: {0}", fGrassDensity));
            fGrassDensity = GUILayout.HorizontalSlider(fGrassDensity, 0, 1);

            GUILayout.EndVertical();
            GUILayout.EndHorizontal();
            if (GUILayout.Button("Reload vegetation"))
            {
                SetValues();
            }
            GUILayout.EndScrollView();
        }

        /// <summary>
        /// Starting values until DoStart replaces them with the scene's settings.
        /// </summary>
        private float fVegetationDistance = 75;
        private float fTreeDistance = 300;
        private float fBillboardDistance = 20000;
        private float fPlantDensity = 1;
        private float fTreeDensity = 1;
        private float fGrassDensity = 1;
    }
}
