/*
 * Loads motorcycle dynamics settings from a JSON file when the scene initializes. Injection stores
 * the services and registers with the orchestrator, which later calls InitializeInScene. That
 * method builds the folder path, adds a load suffix to the file name when a matching file exists,
 * and builds the FilenameExtension. It then starts a coroutine that waits half a second, gathers
 * four components from the main vehicle and passes them with the file path to
 * MotorcycleFileSettingsUtils.LoadFromJSON.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using Zenject;
using VPTwoWheelController = VehiclePhysics.VPTwoWheelController;
using IOrchestrator = TellaDor.Services.IOrchestrator;
using IContextService = TellaDor.Services.IContextService;

namespace VehicleDynamics
{
    public class MotorcycleFileSettingsManager : MonoBehaviour,
                                                 TellaDor.Services.IInitializeInScene
    {
        [SerializeField]
        FilenameExtension.Settings fileSettings = default;

        public FilenameExtension filenameExtension;
        IVehicleService vehicleService;
        IContextService _contextService;

        /// <summary>
        /// Registering with the orchestrator here is what gets InitializeInScene called, so an
        /// instance that is never injected never loads its file.
        /// </summary>
        [Inject]
        public void Inject(IOrchestrator o,
                           IVehicleService vehicleService,
                           IContextService contextService)
        {
            this.vehicleService = vehicleService;
            this._contextService = contextService;
            SubscribeToFlow(o);
        }

        public void SubscribeToFlow(IOrchestrator orchestrator)
        {
            orchestrator.SubscribeInitializeInScene(this);
        }

        public void InitializeInScene()
        {
            var path = Path.Combine(Application.dataPath,
                                    fileSettings.root);

            // This must run before FilenameExtension is built, because it may change
            // fileSettings.filename in place, and the built object takes the name at that point.
            UpdateFilenameWithCharge(path);

            filenameExtension = new FilenameExtension(path,
                                                      fileSettings.filename,
                                                      fileSettings.extension);
            StartCoroutine(ILoadFile());
        }

        /// <summary>
        /// Only the exact strings "0.50" and "1.00" of the exercise parameter count. For example,
        /// "0.50" becomes "_50", so "bike" would become "bike_50" if that file exists. Any other
        /// value, or a missing key, adds no suffix.
        /// </summary>
        private void UpdateFilenameWithCharge(string fullRoot)
        {
            string charge;
            var found = _contextService.OriginalExerciseParameteres
                                       .TryGetValue("WEIGHT_CHARGE", out charge);
            charge = found ? charge : "";

            switch (charge)
            {
                case "0.50":
                    charge = "_50";
                    break;
                case "1.00":
                    charge = "_100";
                    break;
                default:
                    charge = "";
                    break;
            }

            // The check joins the folder and the name with no separator. A suffix is kept only
            // when this joined file exists, and otherwise the base name is used.
            if(File.Exists(fullRoot + fileSettings.filename + charge + "." + fileSettings.extension))
                fileSettings.filename += charge;
        }

        private IEnumerator ILoadFile()
        {
            yield return new WaitForSeconds(0.5f); //En el primer frame, el BodyLeanHandler puede no estar creado el objeto, hay que esperar a que se cargue la escena.

            // These components are fetched only after the delay, so they reflect the vehicle as it
            // is once the scene has loaded.
            var theVPTwoWheelController = vehicleService.MainVehicle.GetComponentInVehicle<VPTwoWheelController>();
            var theMotorcycleLeanWorkarround = vehicleService.MainVehicle.GetComponentInVehicle<MotorcycleLeanWorkarround>();
            var theBodyLeanHandler = vehicleService.MainVehicle.GetComponentInVehicle<BodyLeanHandler>();
            var theFallOffGenerator = vehicleService.MainVehicle.GetComponentInVehicle<FallOffGenerator>();

            MotorcycleFileSettingsUtils.LoadFromJSON(filenameExtension.FullPath,
                                                     theVPTwoWheelController,
                                                     theMotorcycleLeanWorkarround,
                                                     theBodyLeanHandler,
                                                     theFallOffGenerator);
        }
    }
}
