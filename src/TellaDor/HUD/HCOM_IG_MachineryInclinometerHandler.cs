using TellaDor.HUD;
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.HUD
{
    /// <summary>
    /// Moves an indicator inside a circular dial, with roll on x and pitch on y.
    /// </summary>
    public class HCOM_IG_MachineryInclinometerHandler : GenericPanelHandler
    {
        private HDES_IG_MachineryInclinometerPanel _descriptor;

        private float maxAngle = 90.0f;
        private float minAngle = -90.0f;

        private IInclinometer _inclinometer;

        private Transform _indicator;

        private float maxCirclePosition;
        private float minCirclePosition;

        private float rollScaledValue;
        private float pitchScaledValue;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_IG_MachineryInclinometerPanel) descriptor;
            
            _indicator = _descriptor.Indicator.GetComponent<RectTransform>().transform;
            maxCirclePosition = _descriptor.maxCirclePosition;
            minCirclePosition = _descriptor.minCirclePosition;
            
            base.InitializeComponent(screen, descriptor);

            if (vehicleService.IsServiceReady)
            {
                CheckInclinometer();
            }
            else
            {
                vehicleService.OnServiceReady += OnVehicleServiceReady;
            }
        }

        private void OnVehicleServiceReady(TellaDor.Services.IService service)
        {
            // Unsubscribes first so the check runs only once.
            vehicleService.OnServiceReady -= OnVehicleServiceReady;
            CheckInclinometer();
        }

        /// <summary>
        /// The indicator is repositioned every frame from the last scaled values.
        /// </summary>
        private void Update()
        {
            SetInclinometerIndicatorPosition();
        }

        private void CheckInclinometer()
        {
            Initialized = true;
            _inclinometer = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IInclinometer>();

            // A vehicle without an enabled inclinometer removes this panel.
            if (_inclinometer == null || !_inclinometer.IsInclinometerEnabled)
            {
                DestroyImmediate(gameObject);
            }
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.Pitching, SetPitching);
            databus.SubscribeOnChangeValue(DataBusKey.Rolling, SetRolling);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.Pitching, SetPitching);
            databus.UnsubscribeOnChangeValue(DataBusKey.Rolling, SetRolling);
        }

        private void SetInclinometerIndicatorPosition()
        {
            _indicator.localPosition = MapSquareCoordinateToCirclePosition(new Vector2(rollScaledValue, pitchScaledValue));
        }

        private void SetPitching(DataBusObject dataBusObject)
        {
            var value = Mathf.Clamp((float)dataBusObject.Value, minAngle, maxAngle);
            // Pitch is negated, so its axis runs opposite to roll.
            pitchScaledValue = -ScaleAngleToCircleMagnitude(value);
        }

        private void SetRolling(DataBusObject dataBusObject)
        {
            var value = Mathf.Clamp((float)dataBusObject.Value, minAngle, maxAngle);
            rollScaledValue = ScaleAngleToCircleMagnitude(value);
        }

        /// <summary>
        /// Transforma el valor del ángulo obtenido de la inclinación del vehículo a un valor
        /// escalado en base a los rangos de la circunferfencia de la imagen de fondo dependientes
        /// de la resolución de la imagen.
        /// </summary>
        /// <param name="angle">Ángulo del vehículo (min -90º max 90º)</param>
        /// <returns>Valor escalado a las medidas de resolución de la imagen</returns>
        private float ScaleAngleToCircleMagnitude(float angle)
        {
            // Linear map of -90..90 onto minCirclePosition..maxCirclePosition. With a range of
            // -1..1, 45 degrees gives 0.5 and 0 degrees gives 0.
            return (maxCirclePosition - minCirclePosition) * (angle - minAngle) /
                   (maxAngle - minAngle) + minCirclePosition;
        }
        
        /// <summary>
        /// Mapea un valor en coordenadas cuadradas [-1..1] en base a las coordenadas de una
        /// circunferencia.
        /// </summary>
        /// <param name="input">Vector2 con valores en rango [-1..1] obtenido a partir de los valores de los ángulos
        /// de inclinación del vehículo una vez escalados</param>
        /// <returns>Vector2 con valores mapeados a la forma de la circunferencia de la imagen</returns>
        private Vector2 MapSquareCoordinateToCirclePosition(Vector2 input)
        {
            // Zero input returns the origin, which also avoids the division by zero in the next
            // step.
            if (input.sqrMagnitude == 0.0f)
            {
                return Vector2.zero;
            }

            var maxDimension = 1.0f / Mathf.Max(Mathf.Abs(input.x), Mathf.Abs(input.y));
            var output = (input * maxDimension);

            var magnitude = output.x * output.x + output.y * output.y;

            output = input / Mathf.Sqrt(magnitude);

            return output;
        }
    }
}
