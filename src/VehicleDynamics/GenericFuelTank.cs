/*
 * Simulates a fuel tank on each fixed step. It reads the engine's fuel rate, turns it into litres
 * used and CO2 emitted, drains the quantity, and cuts the engine's fuel ratio when the tank is
 * nearly empty. It also derives consumption in litres per 100 km, running means gathered only
 * while the engine works, an estimated range and running totals. Each step in OnFixedUpdate uses
 * values computed by earlier ones, so their order matters. Init must run before the first update,
 * since it creates the reserve edge detector behind OnReserve.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics
{
    public class GenericFuelTank:BaseVehicleComponent, IFuelTank
    {
        
        [SerializeField][CanBeNull]
        private Fuel _fuel;

        #region INPUT

        [Header("Input"), SerializeField]
        private float _capacity;
        [SerializeField]
        private float _quantity;
        [SerializeField]
        private float _fineRate;
        [SerializeField]
        private float _reserveRate;
        [SerializeField, Tooltip("Min speed to calculate fuel consumption values")]
        private float _minSpeed;
        
        #endregion

        #region OUTPUT
        
        [Header("Outputs"),SerializeField]
        private float _fillRate = 1;
        private float _range;
        
        [SerializeField]
        private readonly TinyMean _meanFuelRate = new TinyMean();
        [SerializeField]
        public float FuelRate { get; private set; }

        public bool SufficientSpeed { get; private set; }
        public bool SufficientMeanSpeed { get; private set; }
        
        [SerializeField]
        public float Consumption { get; private set; }
        private readonly TinyMean _meanConsumption = new TinyMean();
        public float ConsumptionInKmPerLiter { get; }
        public float ConsumptionInLitersPerHour { get; private set; }
        private readonly TinyMean _meanConsumptionLitersPerHour = new TinyMean();
        public float MeanConsumptionInKmPerLiter { get; }
        
        
        public float DeltaConsumption { get; private set; }
        public float AccumulatedConsumption { get; private set; }
        
        [SerializeField]
        public float EmissionsCo2 { get; private set; }
       
        public float AccumulateEmissionsCo2InKg { get; private set; }

        public float MeanConsumption => _meanConsumption.Mean;
        public float MeanConsumptionLitersPerHour => _meanConsumptionLitersPerHour.Mean;
        

        public float EmissionsInGramsPerKm { get; private set; }
        
        private readonly TinyMean _meanEmissionsCo2InGramsPerKm = new TinyMean();
        public float MeanEmissionsInGramsPerKm => _meanEmissionsCo2InGramsPerKm.Mean;

        public event Action OnReserve;
        public float Capacity => _capacity;
        public float Quantity => _quantity;
        public float FillRate => _fillRate;
        public float Range => _range;

        #endregion
        
        private FilteredSignalEdge _onReserveDetector;
        private readonly TinyMean _meanSpeed = new TinyMean();
        private float _speed;
        private IEngine _engine;
        private IVehicleRigidbody _vehicleRigidbody;
        private IIgnitionController _ignition;
        

        public override void Init()
        {
            // The detector polls IsReserve on each Update call at the end of OnFixedUpdate, and
            // its OnHigh is routed through FireOnReserve.
            _onReserveDetector = new FilteredSignalEdge(IsReserve, 0.1f, 0.1f);
            _onReserveDetector.OnHigh += FireOnReserve;
        }

        public override void InjectDependencies(IContainer container)
        {
            _engine = container.GetVehicleComponent<IEngine>();
            _vehicleRigidbody = container.GetVehicleComponent<IVehicleRigidbody>();
            _ignition = container.GetVehicleComponent<IIgnitionController>();
        }

        public override void OnFixedUpdate()
        {
            CalculateFuelRate();
            
            CalculateEmissions();
            
            CalculateQuantity();
            
            SetFuelFlowToVehicle();
            
            CalculateMeasuresRelatedToSpeed();
            
            CalculateMeans();
            
            CalculateMeasuresRelatedToMeanSpeed();
            
            CalculateAccumulates();
            
            _onReserveDetector.Update();
        }

        [SerializeField]
        private float GetFuelRateFromVehicle()
        {
            return _engine.GetEngineFuelRate();
        }

        private void SetFuelFlowToVehicle()
        {
            // Below a 1 percent fill the engine's fuel ratio becomes 0, so with a 50 L capacity
            // the engine is starved under 0.5 L.
            float fuelIsAvailable = FillRate <= 0.01f ? 0f : 1f;
            this._engine.SetFuelRatio(fuelIsAvailable);
        }

        private float GetVehicleSpeed()
        {
            return _vehicleRigidbody.SpeedInMeterPerSecond();
        }

        private float GetMinSpeed()
        {
            return _minSpeed;
        }

        private bool IsVehicleOn()
        {
            return _engine.IsWorking();
        }

        private void CalculateFuelRate()
        {
            FuelRate = GetFuelRateFromVehicle();
            // Negative engine rates are floored at 0, so consumption never adds fuel to the tank.
            FuelRate = Mathf.Max(0, FuelRate);

            // Uses the fixed physics step, since this runs once per fixed step.
            DeltaConsumption = BaseFuelTank.ConvertGramsToLiters(FuelRate * Time.fixedDeltaTime, _fuel.Density);
            // FuelRate is treated as grams per second, both for the per-step litres above and for
            // this hourly figure.
            ConsumptionInLitersPerHour = BaseFuelTank.ConvertGramsPerSecondsToLitersPerHour(FuelRate, _fuel.Density);
        }
        private void CalculateEmissions()
        {
            // Multiplying by 1000 gives grams for the step, the unit CalculateAccumulates divides
            // back into kilograms.
            EmissionsCo2 = DeltaConsumption * _fuel.Co2 * 1000;
        }
        private void CalculateQuantity()
        {
            // SetQuantity clamps at 0, so consumption past an empty tank is not carried as
            // negative fuel.
            SetQuantity(_quantity - DeltaConsumption);
        }
        private void CalculateMeasuresRelatedToSpeed()
        {
            _speed = GetVehicleSpeed();
            // The absolute value makes reversing count the same as driving forward.
            _speed = Mathf.Abs(_speed);
            
            SufficientSpeed = _speed >= _minSpeed;

            float kmPerHour = _speed * Utils.MeterPerSecond2KilometerPerHour;
            // Below the minimum speed, the per-distance figures keep their last values instead of
            // dividing by a near-zero speed. For example, 6 L/h at 60 km/h gives Consumption = 6 /
            // 60 * 100 = 10 L per 100 km.
            if (SufficientSpeed)
            {
                    
                Consumption = ConsumptionInLitersPerHour / kmPerHour * 100;
                // Litres per 100 km divided by 100 give litres per km; multiplied by Co2 and by
                // 1000 for grams, that is Consumption * Co2 * 10 grams per km.
                EmissionsInGramsPerKm = Consumption * _fuel.Co2 * 10;
            }
        }
        private void CalculateMeans()
        {
            // Means gather samples only while the engine works, and the distance-based means only
            // at sufficient speed, so a stopped engine or a standing vehicle does not skew them.
            if (!IsVehicleOn())
            {
                return;
            }
            
            _meanSpeed.Add(_speed);
            _meanFuelRate.Add(FuelRate);
            _meanConsumptionLitersPerHour.Add(this.ConsumptionInLitersPerHour);
            
            if (SufficientSpeed)
            {
                _meanConsumption.Add(Consumption);
                _meanEmissionsCo2InGramsPerKm.Add(EmissionsInGramsPerKm); 
            }
        }

        private void CalculateMeasuresRelatedToMeanSpeed()
        {
            // This test is strictly greater, while SufficientSpeed uses >=, so a mean exactly at
            // _minSpeed counts as insufficient.
            SufficientMeanSpeed = _meanSpeed.Mean > _minSpeed;
            // Litres divided by litres per 100 km gives km: 40 L at a mean of 8 L per 100 km is a
            // range of 500 km.
            _range = (_quantity / MeanConsumption) * 100;
        }
        private void CalculateAccumulates()
        {
            AccumulateEmissionsCo2InKg += EmissionsCo2 / 1000;
            AccumulatedConsumption += DeltaConsumption;
        }

        public void SetFull()
        {
            SetFillRate(1);
        }
        
        public void SetEmpty()
        {
            SetFillRate(0);
        }

        public void SetFillRate(float rate)
        {
            SetQuantity(_capacity * rate);
        }

        private void SetQuantity(float newQuantity)
        {
            _quantity = Mathf.Clamp(newQuantity, 0f, _capacity);
            // The fill rate is a 0..1 fraction of capacity, and every state query below compares
            // against it.
            _fillRate = _quantity / _capacity;
        }

        public bool IsFull()
        {
            return Mathf.Approximately(_fillRate, 1);
        }
        public bool IsEmpty()
        {
            return Mathf.Approximately(_fillRate, 0);
        }

        public bool IsFine()
        {
            return _fillRate > _fineRate;
        }

        public bool IsReserve()
        {
            return _fillRate < _reserveRate;
        }

        /// <summary>
        /// With _fineRate 0.5 and _reserveRate 0.15, a fill of 0.6 is fine, 0.3 is medium and 0.1
        /// is reserve.
        /// </summary>
        public bool IsMedium()
        {
            return !IsFine() && !IsReserve();
        }
        
        private void FireOnReserve()
        {
            // The event is raised only while the detector's HighPulse is set.
            if (_onReserveDetector.HighPulse)
            {
                OnReserve?.Invoke();
            }
        }

        private void OnDestroy()
        {
            if (_onReserveDetector != null)
            {
                // Detaches the handler attached in Init; the null check covers a component
                // destroyed before Init ran.
                _onReserveDetector.OnHigh -= FireOnReserve;
            }
        }
    }
}
