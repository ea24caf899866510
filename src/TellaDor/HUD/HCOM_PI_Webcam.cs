/*
 * Sets up a video feed panel by trying WebcamManager first and FoscamManager second through
 * IWebcamManager, and keeps whichever one initializes. In replay mode neither is tried: both image
 * elements are destroyed and the info text is shown. A failed attempt finalizes its manager and
 * destroys that source's UI. With no manager left, the info text appears; otherwise the off button
 * forwards clicks to the manager and playback starts. OnDestroy finalizes the manager.
 */
using UnityEngine;
using TellaDor.Services;
using Zenject;
using UnityEngine.UI;
using System.Windows.Forms;
using TellaDor.Configuration;
using TellaDor.SimulatorModes;

namespace TellaDor.HUD
{
	public class HCOM_PI_Webcam : AbstractHComponent
	{
		[Inject] private IConfiguration _configuration;
		[Inject] private IContextService _contextService;
		[Inject] private ISimulatorModes _simMode;

		private HDES_PI_Webcam _descriptor;
		private IWebcamManager _webcamManager;

		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			base.InitializeComponent(screen, descriptor);
			_descriptor = (HDES_PI_Webcam)descriptor;

			if(_simMode.Mode == Mode.Replay)
            {
				ShowNotAllowedPopup();
				NoWebcamConnected();
				NoFoscamConnected();
				return;
            }

			Debug.Log("Inicializacion webcam y foscam");
			TryToInitializeWebcam();

			if (_webcamManager == null)
			{
				TryToInitializeFoscam();
			}
			else { NoFoscamConnected(); }

			if (_webcamManager == null)
			{
				ShowNotAllowedPopup();
			}
			else
			{
				_descriptor.buttonOff.onClick.AddListener(OnClick);

				_webcamManager.AutomaticPlay();
			}
			Debug.Log("Fin de inicializacion webcam y foscam");
		}

		public override void ShowComponent(object screenData)
		{
			
		}

		private void OnClick()
        {
			_webcamManager.OnClick();
        }


		private void TryToInitializeWebcam()
		{
			_webcamManager = new WebcamManager(_configuration, _contextService, _descriptor);

			// On failure the manager is finalized and cleared, so the null check that follows
			// falls through to the second source.
			if (!_webcamManager.TryToInitialize())
			{
				_webcamManager.Finalize();
				_webcamManager = null;
				NoWebcamConnected();
			}
		}

		private void NoWebcamConnected()
		{
			DestroyImmediate(_descriptor.webcamImage, true);
		}

		private void TryToInitializeFoscam()
		{
			_webcamManager = new FoscamManager(_configuration, _contextService, _descriptor);

			if (!_webcamManager.TryToInitialize())
			{
				_webcamManager.Finalize();
				_webcamManager = null;
				NoFoscamConnected();
			}
		}

		private void NoFoscamConnected()
        {
			DestroyImmediate(_descriptor.foscamImage, true);
			DestroyImmediate(_descriptor.PlayVlc, true);
		}

		private void ShowNotAllowedPopup()
		{
			_descriptor.infoText.text = Localization.Get("Locution_0860");
			_descriptor.infoText.gameObject.SetActive(true);
		}

		private void OnDestroy()
		{
			// With no manager, no click listener was added, so there is nothing to clean up.
			if (_webcamManager == null)
            {
				return;
            }

			_webcamManager.Finalize();
			_descriptor.buttonOff.onClick.RemoveAllListeners();
		}
    }
}
