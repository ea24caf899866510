/*
 * Simulates fuel use for a vehicle. Each physics step, once InitializeInScene has run and the
 * vehicle reports being on, it turns the vehicle's fuel rate into liters burned and drains the
 * tank. It then feeds the fill level back to the vehicle and updates CO2, instantaneous and mean
 * consumption, and the estimated range. Subclasses supply the vehicle readings and the fuel-flow
 * output through the abstract hooks. Injection disables the component outside simulation mode;
 * otherwise it registers with the orchestrator, whose InitializeInScene call builds the reserve
 * detector and runs Init.
 */
using System;
using UnityEngine;
using TellaDor.SimulatorModes;
using TellaDor.Services;
using Zenject;

namespace VehicleDynamics
{
	public abstract class BaseFuelTank : MonoBehaviour, IFuelTank, IInitializeInScene
	{
		#region Events
		/// <summary>
		/// Raised by FireOnReserve when the detector built over IsReserve reports OnHigh with
		/// HighPulse set.
		/// </summary>
		public event Action OnReserve;
		#endregion

		#region Inspector
		[SerializeField] private Fuel fuel;
		/// <summary>
		/// Divides the raw vehicle fuel rate together with the fuel's air-fuel ratio; with 3.6 and
		/// a ratio of 14, a raw 100 becomes 100 / 50.4 ≈ 1.98.
		/// </summary>
		[SerializeField] private float consumptionCorrectionFactor = 3.6f;
		[SerializeField] private float capacity;
		/// <summary>
		/// Liters in the tank, kept within 0..capacity by SetQuantity.
		/// </summary>
		[SerializeField] private float quantity;
		/// <summary>
		/// Fill-rate thresholds for IsFine and IsReserve; IsMedium is the band between them.
		/// </summary>
		[SerializeField] private float fineRate;
		[SerializeField] private float reserveRate;
		[SerializeField] private float fillRate = 1f;
		#endregion

		#region Variables
		private FilteredSignalEdge OnReserveDetector;

		private float fuelRate; // grams/seconds

		private float emissionsCo2;
		private float accumulateEmissionsCo2InKg;
		private float emissionsCo2InGramsPerKm;

		private float consumptionInLitersPerHour; // liters/hour
		private float deltaConsumptionInLiters;
		private float accumulatedConsumptionInLiters; // liters

		private float consumption; // liters/100 km
		private float consumptionInKmPerLiter;

		private bool sufficientSpeed;

		private bool sufficientMeanSpeed;

		private float speed;

		/// <summary>
		/// Overwritten by GetMinSpeed in InitializeInScene.
		/// </summary>
		private float minSpeed = 3f;

		/// <summary>
		/// Running means, fed once per active physics step by CalculateMeans.
		/// </summary>
		private TinyMean meanConsumptionInKmPerLiter = new TinyMean();
		private TinyMean meanConsumptionLitersPerHour = new TinyMean();
		private TinyMean meanEmissionsCo2InGramsPerKm = new TinyMean();
		private TinyMean meanSpeed = new TinyMean();

		private float range;

		private float meanConsumptionL100km;

		private float distanceTraveledInKm;

		private float consumptionkmL;


		// Injections
		private IDataBusService _dataBusService;

		#endregion

		#region Abstract Methods
		protected abstract void Init();
		#endregion

		#region Readonly Properties
		public float FuelRate => fuelRate;

		public bool SufficientSpeed => sufficientSpeed;

		public bool SufficientMeanSpeed => sufficientMeanSpeed;

		public float Consumption => consumption;

		public float ConsumptionInKmPerLiter => consumptionInKmPerLiter;

		public float ConsumptionInLitersPerHour => consumptionInLitersPerHour;

		public float DeltaConsumption => deltaConsumptionInLiters;

		public float AccumulatedConsumption => accumulatedConsumptionInLiters;

		public float EmissionsCo2 => emissionsCo2;

		public float AccumulateEmissionsCo2InKg => accumulateEmissionsCo2InKg;
		public float MeanConsumption => meanConsumptionL100km;
		public float MeanConsumptionInKmPerLiter => meanConsumptionInKmPerLiter.Mean;
		public float MeanConsumptionLitersPerHour => meanConsumptionLitersPerHour.Mean;
		public float EmissionsInGramsPerKm => emissionsCo2InGramsPerKm;
		public float MeanEmissionsInGramsPerKm => meanEmissionsCo2InGramsPerKm.Mean;

		public float Capacity => capacity;

		public float Quantity => quantity;

		public float FillRate => fillRate;

		public float Range => range;
		#endregion

		#region Methods
		/// <summary>
		/// CalculateMeanConsumption treats this value as kilometers; subclasses may override the
		/// source.
		/// </summary>
		protected virtual float GetDistanceTraveledInkm()
		{
			var result = _dataBusService.Read(DataBusKey.DistanceTraveled);
			return (float)result.Value;
		}
		protected abstract float GetFuelRateFromVehicle();
		protected abstract void SetFuelFlowToVehicle();
		protected abstract float GetVehicleSpeed();
		protected abstract float GetVehicleSpeedInKmPerHour();
		protected abstract float GetFuelRateFromVehicleL100km();
		protected abstract float GetMinSpeed();
		protected abstract bool IsVehicleOn();
		#endregion

		#region Injections
		[Inject]
		private void Resolve
		(IOrchestrator orchestrator,
		IDataBusService dataBusService,
		ISimulatorModes simModes)
		{
			// A disabled behaviour gets no FixedUpdate calls, and _dataBusService stays unset.
			if (!simModes.IsSimulationMode())
			{
				enabled = false;
				return;
			}

			_dataBusService = dataBusService;

			SubscribeToFlow(orchestrator);
		}

		public void SubscribeToFlow(IOrchestrator orchestrator)
		{
			orchestrator.SubscribeInitializeInScene(this);
		}
		#endregion

		#region Initialization
		bool _initializaed;
		public void InitializeInScene()
		{
			// The detector must exist before _initializaed is set, because FixedUpdate calls its
			// Update.
			OnReserveDetector = new FilteredSignalEdge(IsReserve, 0.1f, 0.1f);
			OnReserveDetector.OnHigh += FireOnReserve;

			minSpeed = GetMinSpeed();
			Init();
			_initializaed = true;
		}
		#endregion

		#region API
		private void FixedUpdate()
		{
			if (!_initializaed) return;

			if (!IsVehicleOn()) return;

			// Order matters. Emissions and quantity use this step's liters, and fuel flow uses the
			// new fill rate. Means need the speed figures just computed. Range reads
			// MeanConsumption from the previous step, because CalculateMeanConsumption runs last.
			CalculateFuelRate();
			CalculateEmissions();
			CalculateQuantity();
			SetFuelFlowToVehicle();
			CalculateMeasuresRelatedToSpeed();
			CalculateMeans();
			CalculateMeasuresRelatedToMeanSpeed();
			CalculateAccumulates();
			CalculateMeanConsumption();
			OnReserveDetector.Update();
		}

		private void CalculateMeanConsumption()
		{
			distanceTraveledInKm = GetDistanceTraveledInkm();
			// Rounds to two decimals, so distances below 0.005 km round to 0 and report 0 L/100
			// km.
			distanceTraveledInKm = Mathf.Round(distanceTraveledInKm * 100f) / 100f;

			if (distanceTraveledInKm > 0f)
			{
				// Uses totals: 12.5 km over 1 L gives 12.5 km/L, then 100 / 12.5 = 8 L/100 km.
				consumptionkmL = distanceTraveledInKm / accumulatedConsumptionInLiters;
				meanConsumptionL100km = 100f / consumptionkmL;
			}
			else
			{
				meanConsumptionL100km = 0;
			}
		}

		private void CalculateFuelRate()
		{
			fuelRate = GetFuelRateFromVehicle();
			fuelRate /= consumptionCorrectionFactor * fuel.AirFuelRatio;
			// Negative vehicle rates count as no fuel burned.
			fuelRate = Mathf.Max(0, fuelRate);
			// Uses the fixed physics step, so the fuel burned per step does not change when Time.timeScale
			// changes.
			deltaConsumptionInLiters = ConvertGramsToLiters(fuelRate * Time.fixedDeltaTime, fuel.Density);
			// 2 g/s at density 0.75 gives 2 * 3.6 / 0.75 = 9.6 L/h.
			consumptionInLitersPerHour = ConvertGramsPerSecondsToLitersPerHour(fuelRate, fuel.Density);
		}

		private void CalculateEmissions()
		{
			// CalculateAccumulates divides this by 1000 when adding to the kilogram total.
			emissionsCo2 = deltaConsumptionInLiters * fuel.Co2 * 1000;
		}

		private void CalculateQuantity()
		{
			// Clamping stops the level at 0, while the burned liters still enter the totals.
			SetQuantity(quantity - deltaConsumptionInLiters);
		}

		private void CalculateMeasuresRelatedToSpeed()
		{
			speed = GetVehicleSpeed();

			speed = Mathf.Abs(speed);

			// Strict comparison: a speed equal to minSpeed is insufficient, and km/L is then 0.
			sufficientSpeed = speed > minSpeed;

			consumption = Mathf.Abs(GetFuelRateFromVehicleL100km());
			// km/h divided by L/h: 90 km/h at 9.6 L/h gives 9.375 km/L.
			consumptionInKmPerLiter = sufficientSpeed ? ConvertLitersPerHourToKmPerLiter(consumptionInLitersPerHour, Mathf.Abs(GetVehicleSpeedInKmPerHour())) : 0;

			// 8 L/100 km with a Co2 factor of 2.3 gives 8 * 2.3 * 10 = 184.
			emissionsCo2InGramsPerKm = consumption * fuel.Co2;
			emissionsCo2InGramsPerKm *= 10;
		}

		private void CalculateMeans()
		{
			meanSpeed.Add(speed);
			meanConsumptionInKmPerLiter.Add(consumptionInKmPerLiter);
			meanConsumptionLitersPerHour.Add(ConsumptionInLitersPerHour);
			meanEmissionsCo2InGramsPerKm.Add(emissionsCo2InGramsPerKm);
		}

		private void CalculateMeasuresRelatedToMeanSpeed()
		{
			sufficientMeanSpeed = meanSpeed.Mean > minSpeed;

			// Updated only at sufficient speed, otherwise the last range is kept; 40 L at 8 L/100
			// km gives 40 / 8 * 100 = 500.
			if (sufficientSpeed)
			{
				range = quantity / MeanConsumption;
				range *= 100f;

			}
		}

		private void CalculateAccumulates()
		{
			accumulateEmissionsCo2InKg += emissionsCo2 / 1000;
			accumulatedConsumptionInLiters += deltaConsumptionInLiters;
		}


		public void SetFull()
		{
			SetFillRate(1f);
		}

		public void SetEmpty()
		{
			SetFillRate(0);
		}

		/// <summary>
		/// rate is a fraction of capacity; SetQuantity clamps it, so 1.5 fills the tank and -1
		/// empties it.
		/// </summary>
		public void SetFillRate(float rate)
		{
			SetQuantity(capacity * rate);
		}

		private void SetQuantity(float newQuantity)
		{
			quantity = Mathf.Clamp(newQuantity, 0, capacity);
			// Every quantity change passes through here, keeping fillRate in step.
			fillRate = quantity / capacity;
		}

		public bool IsFull()
		{
			return Mathf.Approximately(fillRate, 1);
		}

		public bool IsEmpty()
		{
			return Mathf.Approximately(fillRate, 0);
		}

		public bool IsFine()
		{
			return fillRate > fineRate;
		}

		public bool IsReserve()
		{
			return fillRate < reserveRate;
		}

		public bool IsMedium()
		{
			return !IsFine() && !IsReserve();
		}

		private void FireOnReserve()
		{
			if (OnReserveDetector.HighPulse)
			{
				OnReserve?.Invoke();
			}
		}

		private void OnDestroy()
		{
			// Null when InitializeInScene never ran, for example when the component was disabled
			// outside simulation mode.
			if (OnReserveDetector != null) OnReserveDetector.OnHigh -= FireOnReserve;
		}

		#endregion

		#region Utils
		/// <summary>
		/// 2 g/s at 25 m/s and density 0.75 gives 200 / 18.75 ≈ 10.67.
		/// </summary>
		public static float ConvertGramsPerSecondsToLitersPer100Km(float gramsPerSeconds, float speedInMeterPerSeconds, float densityInKgPerLiter)
		{
			return gramsPerSeconds * 100 / (densityInKgPerLiter * speedInMeterPerSeconds);
		}

		public static float ConvertGramsPerSecondsToLitersPerHour(float gramsPerSeconds, float densityInKgPerLiter)
		{
			return gramsPerSeconds * 3.6f / densityInKgPerLiter;
		}

		public static float ConvertGramsToLiters(float grams, float densityInKgPerLiter)
		{
			// 750 g at density 0.75 gives 750 / 750 = 1 L.
			return grams / (1000 * densityInKgPerLiter);
		}

		private float ConvertLitersPerHourToKmPerLiter(float consumptionInLitersPerHour, float speed)
		{
			float miles = speed / consumptionInLitersPerHour;
			// A zero hourly rate divides to infinity, which is reported as 0.
			return float.IsInfinity(miles) ? 0 : miles;
		}

		#endregion
	}
}
