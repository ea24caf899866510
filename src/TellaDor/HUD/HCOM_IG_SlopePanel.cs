using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.Telemetry;

namespace TellaDor.HUD
{
    /// <summary>
    /// Shows road grade as a rotated sign and percentage while on road and the grade is at least
    /// MIN_GRADE either way, and removes itself when no telemetry info exists.
    /// </summary>
    public class HCOM_IG_SlopePanel : AbstractHComponent
    {
		/// <summary>
		/// Starts true so that the SetActive(false) in InitializeSystem actually hides both objects
		/// instead of returning early.
		/// </summary>
		private bool _currentState = true;

		[Inject]
		IConfiguration _configuration;
		[Inject]
		ITelemetryService _telemetryService;

		private HDES_IG_SlopePanel slopePanelDescriptor;

        private Text _slopeText;
        private RectTransform _infTransform;
        private RectTransform _signTransform;

        private bool _currentSlopeRotation;
        private bool _initialized;

        /// <summary>
        /// Grades strictly between -0.61 and 0.61 hide the panel; 0.61 itself shows it, rounded to
        /// "1%".
        /// </summary>
        private const float MIN_GRADE = .61f;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            slopePanelDescriptor = descriptor as HDES_IG_SlopePanel;
			InitializeSystem();

			if (_telemetryService.IsServiceReady )
			{
				CheckTelemetry();
			}
			else
			{
				_telemetryService.OnServiceReady += OnServiceReady;
			}
		}
        /// <summary>
        /// Where all Initializations are made
        /// </summary>
        private void InitializeSystem()
        {
            _slopeText = slopePanelDescriptor.INFSlope.GetComponent<Text>();
            _infTransform = slopePanelDescriptor.INFSlope.GetComponent<RectTransform>();
            _signTransform = slopePanelDescriptor.SlopeSign.GetComponent<RectTransform>();

			SetActive(false);
        }

        public override void ShowComponent(object screenData)
        {

        }

		private void OnServiceReady(IService service)
		{
			// Unsubscribes first so the handler runs only once.
			_telemetryService.OnServiceReady -= OnServiceReady;
			CheckTelemetry();
		}

		private void CheckTelemetry()
		{
			if (!_telemetryService.ExistsTelemetryInfo()) //No custom telemetry so no need to simulate slope
			{
				RemoveController();
			}
			else
				_initialized = true;
		}

		private void RemoveController()
		{
			enabled = false;
			Destroy(gameObject);
		}

		void Update()
		{
			// Update runs whether or not _initialized is set; it acts only when the telemetry
			// service yields a grade.
			if (_telemetryService.TryGetValue(TelemetryId.InclinometerGrade, out float grade))
			{
				SetInclinometer(grade);
			}
		}

        /// <summary>
        /// Main method to set the slope indicator
        /// </summary>
        /// <param name="grade">the value of grade we use to show the panel</param>
        public void SetInclinometer(float grade)
        {
            // Offroad hides the panel whatever the grade.
            bool offroad = _telemetryService.GetValue(TelemetryId.Offroad) == 1;
            UpdateShowSlopePanel(grade, !offroad);
        }

        /// <summary>
        /// Where we get the slope and set the visibility of the Panel
        /// </summary>
        /// <param name="grade">value of the grade</param>
        private void UpdateShowSlopePanel(float grade, bool isOnRoad)
        {
            var onSlope = CheckOnSlope(grade) && isOnRoad;
            if (onSlope)
            {
                // Rotation is set before the text; text uses the rounded absolute grade, so -4.6
                // shows "5%".
                UpdateSlopeRotation(grade);
                SetSlopeText(Mathf.RoundToInt(grade));
            }

            // Mostramos/ocultamos el panel segun sea la inclinación de la pendiente
            SetActive(onSlope);
        }

		private void SetActive(bool active)
		{
			// Early return avoids calling SetActive on both objects every frame.
			if (_currentState == active)
				return;

			_currentState = active;
			slopePanelDescriptor.SlopeSign.SetActive(active);
			slopePanelDescriptor.INFSlope.SetActive(active);
		}

        /// <summary>
        /// Returns if we are above the minimumg grade value
        /// </summary>
        /// <param name="grade">The grade value</param>
        /// <returns>Bool confirming the minimum or not</returns>
        private bool CheckOnSlope(float grade)
        {
            if (grade <= -MIN_GRADE || grade >= MIN_GRADE)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Where the value of the slope is changed
        /// </summary>
        /// <param name="s_slope">the value of the slope</param>
        private void SetSlopeText(int s_slope)
        {
            int absSlope = Mathf.Abs(s_slope);
            _slopeText.text = string.Format("{0}%", absSlope);
        }

        /// <summary>
        /// We rotate the slope sign depending on the value being positive or not
        /// </summary>
        /// <param name="grade">The Grade value</param>
        private void UpdateSlopeRotation(float grade)
        {
            var isPositive = grade >= 0;

            // The sign is rotated only when the sign of the grade flips; grade 0 counts as
            // positive. The field starts false, so the first positive grade triggers a rotation.
            if (_currentSlopeRotation == isPositive)
                return;

            _currentSlopeRotation = isPositive;
            CalculateSlopeRotation(isPositive);
        }

        /// <summary>
        /// Rotation of the sign
        /// </summary>
        /// <param name="isPositive">The bool of the grade sign</param>
        private void CalculateSlopeRotation(bool isPositive)
        {
            //Rotation of the Inf%
            var infEulerAngles = _infTransform.localEulerAngles;
            // A positive grade tilts the percentage text +30 degrees and mirrors the sign by 180
            // on Y; a negative grade uses -30 and 0.
            infEulerAngles.z = isPositive ? 30 : -30;
            _infTransform.localEulerAngles = infEulerAngles;

            //Rotation of the Sign
            var signEulerAngles = _signTransform.localEulerAngles;
            signEulerAngles.y = isPositive ? 180 : 0;
            _signTransform.localEulerAngles = signEulerAngles;
        }

    }
}
