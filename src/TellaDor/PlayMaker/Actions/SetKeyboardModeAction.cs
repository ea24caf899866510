/*
 * On entry, switches the input map service to the keyboard layout named by KeyboadMode's enum
 * name, but only when at least one of eight listed player inputs is enabled. Player inputs are
 * checked by their enum names as strings. With none enabled the layout stays unchanged, and the
 * action finishes in both cases.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
	public class SetKeyboardModeAction : FsmStateAction
	{
		public KeyboarMode KeyboadMode;

		[Inject]
		private IInputMapService _inputMapService;

		public override void OnEnter()
		{
			base.OnEnter();

			if (_inputMapService.IsPlayerEnabled(PlayerInput.Automotive.ToString()) ||
				_inputMapService.IsPlayerEnabled(PlayerInput.AutomotiveSB.ToString()) ||
				_inputMapService.IsPlayerEnabled(PlayerInput.EventsSIM.ToString()) ||
				_inputMapService.IsPlayerEnabled(PlayerInput.EventsSIMSB.ToString()) ||
				_inputMapService.IsPlayerEnabled(PlayerInput.OnlyBabel.ToString()) ||
				_inputMapService.IsPlayerEnabled(PlayerInput.OnlyBabelSB.ToString()) ||
				_inputMapService.IsPlayerEnabled(PlayerInput.Military.ToString()) ||
				_inputMapService.IsPlayerEnabled(PlayerInput.OnlyBabelMilitary.ToString()))
				_inputMapService.SetLayoutEnabled(KeyboadMode.ToString());

			Finish();
		}

	}
}
