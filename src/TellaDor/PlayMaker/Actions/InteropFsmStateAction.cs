/*
 * Base for actions that run one interop request per state entry and leave the state by one event.
 * OnEnter clears nextEvent and nextEventFired, then calls ExecuteInteropOperation. The subclass's
 * result callback sets nextEvent, and the first update that sees it fires it and finishes, so
 * subclasses that work in OnUpdate must call the base after that work. Shared helpers write
 * exercise parameters into the context service, either from a scheduled config with defaults or
 * from a training-manager template.
 */
using TellaDor.Configuration;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Interop;
using HutongGames.PlayMaker;
using UnityEngine;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    public abstract class InteropFsmStateAction : FsmStateAction
    {
        #region Injected Services
        /// <summary>
        /// These services are filled by Zenject injection, not by the state machine.
        /// </summary>
        [Inject] protected IInteropService InteropService;
        [Inject] protected IConfiguration Configuration;
        [Inject] protected IContextService ContextService;
        #endregion

        /// <summary>
        /// Set by subclass callbacks that need the result again in OnUpdate.
        /// </summary>
        protected IInterOpResult storedResult;
        private readonly string logTag = typeof(InteropFsmStateAction).ToString();

        protected FsmEvent nextEvent;
        /// <summary>
        /// True once the event has been sent. It blocks both this OnUpdate block and the
        /// subclasses' guarded blocks.
        /// </summary>
        protected bool nextEventFired;

        public abstract void ExecuteInteropOperation();

        public override void OnEnter()
        {
            base.OnEnter();
            // Resetting both flags on every entry lets the same action run again when the state is
            // re-entered.
            nextEvent = null;
            nextEventFired = false;
            ExecuteInteropOperation();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            if (nextEvent != null && !nextEventFired)
            {
                nextEventFired = true;
                // The flag is set before the event is sent, so the event goes out once even if
                // another update arrives before the state is left.
                Fsm.Event(nextEvent);
                Finish();
            }
        }
        
        protected void FillScheduledValues (ExerciseConfig fec)
        {
            AddScheduledValuesToContext(fec);
            // The configuration is always built from the first product exercise's template. The
            // scheduled values are not passed to it; they go to the context parameters.
            ContextService.CurrentExerciseConfiguration = new ExerciseConfiguration(Configuration.ExerciseTemplatesDB[Configuration.ProductExercises[0]]);
        }
        
        private void AddScheduledValuesToContext(ExerciseConfig ec)
        {
            // SCENARIO and VEHICLE_TYPE always go through the translator. For the other translated
            // keys, an empty input takes the default as written, with no translation.
            AddParameterToContext("SCENARIO", SocratesParametersTranslator.TranslateScenarioToSim(ec.Scenario));
            AddParameterToContext("DAYTIME", string.IsNullOrEmpty(ec.DayTime) ? "DAY" : SocratesParametersTranslator.TranslateDayTimeToSim(ec.DayTime));
            AddParameterToContext("WEATHER_TYPE", string.IsNullOrEmpty(ec.WeatherType) ? "SUNNY" : SocratesParametersTranslator.TranslateWeatherTypeToSim(ec.WeatherType));
            // Untranslated keys copy the config value, or the listed default when it is null or
            // empty. For example, an empty SessionTime gives "1800".
            AddParameterToContext("WEATHER_INTENSITY", string.IsNullOrEmpty(ec.WeatherIntensity) ? "LOW" : ec.WeatherIntensity);
            AddParameterToContext("SPAWN_POINT", string.IsNullOrEmpty(ec.SpawnPoint) ? "1" : ec.SpawnPoint);
            AddParameterToContext("WIND_INTENSITY", string.IsNullOrEmpty(ec.WindIntensity) ? "MODERATE" : ec.WindIntensity);
            AddParameterToContext("WIND_DIRECTION", string.IsNullOrEmpty(ec.WindDirection) ? "EAST" : ec.WindDirection);
            AddParameterToContext("SESSION_TIME", string.IsNullOrEmpty(ec.SessionTime) ? "1800" : ec.SessionTime);
            AddParameterToContext("SNOW_THICKNESS", string.IsNullOrEmpty(ec.SnowThickness) ? "0.0" : ec.SnowThickness);
            AddParameterToContext("VEHICLE_TYPE", SocratesParametersTranslator.TranslateVehicleToSim(ec.VehicleType));
            AddParameterToContext("TRANSMISSION_TYPE", string.IsNullOrEmpty(ec.TransmissionType) ? "MANUAL" : SocratesParametersTranslator.TranslateTransmissionTypeToSim(ec.TransmissionType));
            AddParameterToContext("WEIGHT_CHARGE", string.IsNullOrEmpty(ec.WeightCharge) ? "0.00" : SocratesParametersTranslator.TranslatePayLoadSizeToSim(ec.WeightCharge));
            AddParameterToContext("CHARGE_TYPE", string.IsNullOrEmpty(ec.ChargeType) ? "PASSENGERS" : SocratesParametersTranslator.TranslatePayLoadDistributionToSim(ec.ChargeType));
            AddParameterToContext("CHARGE_VISCOSITY", string.IsNullOrEmpty(ec.ChargeViscosity) ? "LOW" : ec.ChargeViscosity);
            AddParameterToContext("POSITION_CHARGE", string.IsNullOrEmpty(ec.PositionCharge) ? "MIDDLE" : ec.PositionCharge);
            AddParameterToContext("LAT_POSITION_CHARGE", string.IsNullOrEmpty(ec.LateralPositionCharge) ? "MIDDLE" : ec.LateralPositionCharge);
            AddParameterToContext("VERT_POSITION_CHARGE", string.IsNullOrEmpty(ec.VerticalPositionCharge) ? "BOTTOM" : ec.VerticalPositionCharge);
            AddParameterToContext("ABS", string.IsNullOrEmpty(ec.ABS) ? "DEACTIVATE" : ec.ABS);
            AddParameterToContext("ASR", string.IsNullOrEmpty(ec.ASR) ? "DEACTIVATE" : ec.ASR);
            AddParameterToContext("ESP", string.IsNullOrEmpty(ec.ESP) ? "DEACTIVATE" : ec.ESP);
            AddParameterToContext("SPEED_LIMITER", string.IsNullOrEmpty(ec.SpeedLimiter) ? "DEACTIVATE" : ec.SpeedLimiter);
            AddParameterToContext("CRUISE_SPEED", string.IsNullOrEmpty(ec.CruiseSpeed) ? "DEACTIVATE" : ec.CruiseSpeed);
            AddParameterToContext("BLIND_SPOT_SENSOR", string.IsNullOrEmpty(ec.BlindSpotSensor) ? "DEACTIVATE" : ec.BlindSpotSensor);
            AddParameterToContext("PARKING_SENSOR", string.IsNullOrEmpty(ec.ParkingSensor) ? "DEACTIVATE" : ec.ParkingSensor);
            AddParameterToContext("BRAKE_ASSISTANT", string.IsNullOrEmpty(ec.BrakeAssistant) ? "DEACTIVATE" : ec.BrakeAssistant);
            AddParameterToContext("CHAINS", string.IsNullOrEmpty(ec.Chains) ? "DEACTIVATE" : ec.Chains);
            AddParameterToContext("INCLINOMETER", string.IsNullOrEmpty(ec.Inclinometer) ? "DEACTIVATE" : ec.Inclinometer);
            AddParameterToContext("TRAFFIC_INTENSITY", string.IsNullOrEmpty(ec.TrafficIntensity) ? "0.66" : ec.TrafficIntensity);
            AddParameterToContext("BREATHALYZER_LEVEL", string.IsNullOrEmpty(ec.BreathalyzerLevel) ? "NONE" : ec.BreathalyzerLevel);
            AddParameterToContext("TIREDNESS_LEVEL", string.IsNullOrEmpty(ec.TirednessLevel) ? "NONE" : ec.TirednessLevel);
        }

        protected void FillValuesFromTrainingManagerExercise(IExerciseTemplate tmExercise)
        {
            // Writes each parameter's chosen value; in ExerciseInfoAction, that is the first
            // supported value picked during narrowing.
            foreach (Param p in tmExercise.Parameters)
            {
                AddParameterToContext(p.key, p.value);
            }
        }

        private void AddParameterToContext(string key, string value)
        {
            // A null or empty value is skipped with a warning, so that key is not written. This
            // includes a value returned by a translator.
            if (!string.IsNullOrEmpty(value))
            {
                Debug.Log(logTag + " Adding scheduled parameter [" + key + "] = [" + value + "]");
                // Each written parameter is stored in OriginalExerciseParameteres under its key.
                ContextService.OriginalExerciseParameteres[key] = value;
            }
            else
            {
                Debug.LogWarning(logTag + " Value for key [" + key + "] is null");
            }
        }
    }
}
