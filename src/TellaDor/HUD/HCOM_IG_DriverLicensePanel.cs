using TellaDor.Services;

namespace TellaDor.HUD
{
	/// <summary>
	/// Where we show the Driver License Panel
	/// 
	///     - Refresh the Panel
	/// </summary>
	public class HCOM_IG_DriverLicensePanel : AbstractHComponent
	{
		[Zenject.Inject]
		IDriverTargetService _driverTargetService;

		private HDES_IG_DriverLicensePanel descriptor;
		public override void ShowComponent(object screenData)
		{
			descriptor = GetComponent<HDES_IG_DriverLicensePanel>();
			SetPoints();
			// Points are written once before hiding; with MaxPoints 0 the panel is deactivated, so
			// Update, which divides by MaxPoints, stops running.
			if (_driverTargetService.MaxPoints == 0)
			{
				gameObject.SetActive(false);
			}
		}

		void Update()
		{
			SetPoints();
			SetBars();
		}

		/// <summary>
		/// Set the Current Points and The Max Points
		/// </summary>
		private void SetPoints()
		{
			descriptor.licensePoints.text = string.Format("{0:000}/{1:000}", _driverTargetService.CurrentPoints, _driverTargetService.MaxPoints);
		}

		/// <summary>
		/// Where we establish the number of bars available and change the status of the bar
		/// </summary>
		private void SetBars()
		{
			// Ratio of current to max points; with 4 bars, onePart is 0.25, so ratio 0.5 lights
			// bars 0 and 1 (bar i lights when ratio > i*0.25).
			float ratio = (float)_driverTargetService.CurrentPoints / (float)_driverTargetService.MaxPoints;
			float onePart = 1f / descriptor.bars.Count;

			for (int i = 0; i < descriptor.bars.Count; i++)
			{
				// Strictly greater than, so zero points lights no bar, while any positive ratio
				// lights bar 0.
				descriptor.bars[i].SetActive(ratio > i * onePart);
			}
		}
	}
}
