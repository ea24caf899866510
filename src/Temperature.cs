/*
 * Simulates engine and oil temperature for a vehicle. SetTempValues reads the temperature limits,
 * SetVehiclePhysics sets the engine to the ambient value 20 and reads the rpm range, and
 * SetDataBus listens for breakdown writes. All three are needed before Sample gives meaningful
 * values. Each Sample integrates engine temperature from rpm with an on-off cooling cycle and
 * derives oil temperature from it.
 */
using UnityEngine;
using VehicleDynamics.Breakdown;
using VehicleDynamics.Sensor;
using VehiclePhysics;
using TellaDor.Services;
using VehicleDynamics;

[System.Serializable]
public class Temperature : ISensor, IVehiclePhysicsReliant {
    private VehicleBase vehicleBase;

    [Header("These settings will be ignore if they could be gotten from vehicle")]
    public float defaultMaxRpm = 5000.0f;
    public float defaultIdleRpm = 400.0f;

    [HideInInspector]
    public float oilTemperature;
    [HideInInspector]
    public float engineTemperature;
    [HideInInspector]
    public float engineTemperatureBackup = 0.0f;

    private float minTemp;
    private float maxTemp;
    private float fineTemperature;
    private float breakdownTemperature;
    private float idleRpm;
    private float maxRpm;
    private float ambientTemperature = 20.0f;

    private bool isCoolingActive;

    private bool isBreakdown;
    private bool isOverHeating;

    IDataBusService databus;

    IVehicleService vehicleService;
    
    public void SetDataBus(IDataBusService _databus)
    {
        databus = _databus;

        databus.SubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown); //IMPORTANT: needs to be written not mixed
    }

    public void SetTempValues(IVehicleService _vehicleService) {
        vehicleService = _vehicleService;

        minTemp = vehicleService.StaticInfo.MotorVehicle.SerializedSettings.engineTempSettings.minTemp;;
        maxTemp = vehicleService.StaticInfo.MotorVehicle.SerializedSettings.engineTempSettings.maxTemp;
        fineTemperature = vehicleService.StaticInfo.MotorVehicle.SerializedSettings.engineTempSettings.fineTemp;
        breakdownTemperature = vehicleService.StaticInfo.MotorVehicle.SerializedSettings.engineTempSettings.breakdownTemp;
    }

    public void SetVehiclePhysics(VehicleBase v)
	{
        vehicleBase = v;
        engineTemperature = ambientTemperature;
        idleRpm = Utils.GetIdleRpm(vehicleBase, defaultIdleRpm);
        maxRpm = Utils.GetMaxRpm(vehicleBase, defaultMaxRpm);
    }

    private void OnVehicleBreakdown(DataBusObject dataBusObject) {

        if(dataBusObject.Value is Breakdown) {
            // isBreakdown follows any breakdown, but only an overheating one pins the temperature.
            // A write reporting no breakdown clears overheating and restores the backup.
            isBreakdown = ((Breakdown)dataBusObject.Value).IsBrokenDown;

            if(isBreakdown && ((Breakdown)dataBusObject.Value).Id == Id.Overheating)
                isOverHeating = true;
            else if(!isBreakdown) {
                engineTemperature = engineTemperatureBackup;
                isOverHeating = false;
            }
        }
    }

    public void Sample() {
        SampleEngineTemperature();
        SampleOilTemperature();
    }

    private void SampleEngineTemperature() {
        if(!isOverHeating) {

             float rpm = Utils.GetRpm(vehicleBase);
             // Heating per second is (rpm - idleRpm / 2) / maxRpm. With idle 400 and max 5000,
             // 2500 rpm adds 0.46 per second and idle adds 0.04. Below 200 rpm the engine cools.
             engineTemperature += ((rpm - (idleRpm * 0.5f)) / maxRpm) * Time.deltaTime;

            if(isCoolingActive)
                engineTemperature -= Time.deltaTime;

            // Before SetTempValues runs, both limits are 0, so the clamp pins the temperature to
            // 0.
            engineTemperature = Mathf.Clamp(engineTemperature, minTemp, breakdownTemperature);

            // Cooling removes 1 per second, switches on above maxTemp and switches off only below
            // fineTemperature. The gap between the two keeps it from toggling on every sample.
            if(isCoolingActive && engineTemperature < fineTemperature)
                isCoolingActive = false;
            else if( !isCoolingActive && engineTemperature > maxTemp )
                isCoolingActive = true;

            engineTemperatureBackup = engineTemperature;
        }
        else
            engineTemperature = breakdownTemperature;
    }

    private void SampleOilTemperature() {
        // Oil always reads 70 percent of the engine value, so 90 gives 63.
        oilTemperature = engineTemperature * 0.7f;
    }
}
