/*
 * Fills the replay session header with the simulator serial number, IP, date, hour and student
 * name, and turns clicks on the exit button into an ExitGUIControlSignal on the signal bus.
 * Dependencies arrive through the injected Initialize method, which must run before
 * InitializeComponent uses them.
 */
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_Replay_GeneralPanel : AbstractHComponent
    {

		private HDES_Replay_GeneralPanel generalPanelDescriptor;
		private ISceneReplayService _sceneReplayService;
		private IContextService _contextService;
		private SignalBus _signalBus;

		[Inject]
        private void Initialize(ISceneReplayService sceneReplayService, IContextService contextService, SignalBus signalBus)
        {
			_sceneReplayService = sceneReplayService;
			_contextService = contextService;
			_signalBus = signalBus;
		}

		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			base.InitializeComponent(screen, descriptor);
			generalPanelDescriptor = (HDES_Replay_GeneralPanel)descriptor;

			if (ObjectUtil.IsNotNull(_contextService.GetVariableValue<string>("Remote_Serial_Number")))
            {
				generalPanelDescriptor.SimulatorText.text = _contextService.GetVariableValue<string>("Remote_Serial_Number");
			}

			if (ObjectUtil.IsNotNull(_contextService.GetVariableValue<string>("Remote_IP")))
			{
				generalPanelDescriptor.IPText.text = "IP " + _contextService.GetVariableValue<string>("Remote_IP");
			}

			if(!_sceneReplayService.CurrentReplayHeader.Date.Equals("-"))
            {
				generalPanelDescriptor.DateText.text = _sceneReplayService.CurrentReplayHeader.Date;
			}

			if (!_sceneReplayService.CurrentReplayHeader.Hour.Equals("-"))
			{
				generalPanelDescriptor.HourText.text = _sceneReplayService.CurrentReplayHeader.Hour;
			}

			if (!_sceneReplayService.CurrentReplayHeader.StudentName.Equals("-"))
			{
				generalPanelDescriptor.StudentNameText.text = _sceneReplayService.CurrentReplayHeader.StudentName;
			}

			generalPanelDescriptor.ExitSession.onClick.AddListener(OnReplayClosing);
		}

		public override void ShowComponent(object screenData)
		{
			
		}

		private void OnDestroy()
        {
			generalPanelDescriptor.ExitSession.onClick.RemoveListener(OnReplayClosing);
		}

		private void OnReplayClosing()
        {
			_signalBus.Fire(new ExitGUIControlSignal());
        }
    }
}
