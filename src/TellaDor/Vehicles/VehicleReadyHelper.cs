/*
 * Signals once that a vehicle is ready: at once if it carries no cargo, otherwise on the cargo's
 * first load change. It does so by setting IsReady and invoking the callback.
 */
using VehicleDynamics;

namespace TellaDor.Vehicles
{
    public class VehicleReadyHelper
    {
        public bool IsReady { get; private set; }

        ICargo cargo;

        System.Action readyCallback;

        const int CARGO_READY_COUNT = 1;

        /// <summary>
        /// This count is reset by each Initialize, so a second Initialize on the same instance
        /// reaches the threshold of 1 again.
        /// </summary>
        int cargoReadyCount;

        public VehicleReadyHelper()
        {
            IsReady = false;
        }

        public void Initialize(VehicleDynamics.SerializedSettings settings, IVehicle vehicle, System.Action callback)
        {
            // Overload that takes the cargo component from the vehicle.
            Initialize(settings, vehicle.GetInteriorComponent<ICargo>(), callback);
        }

        public void Initialize(VehicleDynamics.SerializedSettings settings, ICargo cargoQuery, System.Action callback)
        {
            IsReady = false;
            cargoReadyCount = 0;
            cargo = cargoQuery;
            readyCallback = callback;
            if (!settings.CargoSettings.hasCargo)
            {
                // Without cargo, the callback runs synchronously inside Initialize, before it
                // returns.
                SetReady();
                return;
            }
            cargo.OnLoadChanged += OnLoadChanged;
        }

        void OnLoadChanged()
        {
            ++cargoReadyCount;
            // Equality rather than >= makes the callback fire once: the first change gives 1 and
            // fires, later ones give 2, 3 and so on and do not.
            if (cargoReadyCount == CARGO_READY_COUNT)
            {
                SetReady();
            }
        }

        void SetReady()
        {
            IsReady = true;
            readyCallback?.Invoke();
        }
    }
}
