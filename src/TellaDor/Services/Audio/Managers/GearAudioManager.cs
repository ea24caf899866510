/*
 * Plays a gear-change sound on the main vehicle whenever the engine is running and the gearbox
 * reports a gear different from the last one recorded. Engine and gearbox are fetched in the
 * vehicle-ready callback, so UpdateManager depends on that callback having fired first.
 */
using TellaDor.Configuration;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class GearAudioManager : BaseAudioManager
    {
	    [Inject]
	    private IVehicleService vehicleService;

	    [Inject]
	    private IConfiguration config;

	    private IVehicle vehicle;
	    private IEngine engine;
	    private IGearbox gearbox;

	    /// <summary>
	    /// Last gear seen with the engine running; it starts at 0, so a first running tick in any
	    /// nonzero gear plays the sound once.
	    /// </summary>
	    private int gear;

	    protected override void InitManager()
	    {
		    vehicleService.SubscribeVehicleReady(onServiceReady);
		    initialized = true;
		    base.InitManager();
	    }

	    private void onServiceReady()
	    {
			vehicle = vehicleService.MainVehicle.Dynamics;

		    engine = vehicle.GetInteriorComponent<IEngine>();
		    gearbox = vehicle.GetInteriorComponent<IGearbox>();
	    }

	    protected override void UpdateManager()
	    {
			// Gear changes made with the engine off are not recorded, so the first running tick
			// afterwards plays the sound once if the gear differs.
			if(engine.IsWorking() && gearbox.Gear() != gear)
			{
				gear = gearbox.Gear();
				PlayEvent(AudioConstants.Event.Marcha_In, vehicleService.MainVehicle.Model3D);
			}
		}
    }
}
