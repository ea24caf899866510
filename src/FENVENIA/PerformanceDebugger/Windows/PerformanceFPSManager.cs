/*
 * Shows or hides the AFPSCounter display with an input action. The counter is disabled at
 * injection and FPSDisplayShow starts false, so the first press shows it. The button subscription
 * waits until the input service reports that it is ready, then detaches from the ready event.
 */
using CodeStage.AdvancedFPSCounter;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
	public class PerformanceFPSManager : MonoBehaviour
	{
		public AFPSCounter afps;
		private IInputService inputService;
		private bool FPSDisplayShow;

		[Inject]
		private void OnInject(IInputService inputService)
		{
			this.inputService = inputService;
			if(inputService.IsServiceReady)
			{
				InitSystem(null);
			}
			else
			{
				inputService.OnServiceReady += InitSystem;
			}
			
			afps.enabled = false;
		}

		private void InitSystem(IService service)
		{
			if(service != null)
				inputService.OnServiceReady -= InitSystem;
			inputService.SubscribeButtonPressed(FPSDisplayStatus, InputActionID.ShowHideFPSDebugger);
		}

		private void OnDestroy()
		{
			if(inputService!=null)
				inputService.UnsubscribeButtonPressed(FPSDisplayStatus, InputActionID.ShowHideFPSDebugger);
		}

		private void FPSDisplayStatus(InputEventData data)
		{	
			FPSDisplayShow = !FPSDisplayShow;
			afps.enabled = FPSDisplayShow;
		}
	}
}
