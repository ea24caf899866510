/*
 * Drives the rabbit (fast) and turtle (slow) idle indicators from three data bus keys.
 * EngineRunning is cached, and IgnitionKey updates _keyState. On a key value other than -1 while
 * _keyState is -1, a 2-second animation shows both indicators and then shows the one that matches
 * IdleControl. IdleControl changes are compared against switchModeRatio to light one indicator and
 * to write RabbitMode and TurtleMode back to the bus. They are ignored during the animation, and
 * also when the engine is off and _keyState is not 0.
 */
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.HUD
{
	public class BDZPRabbitTurtleModeHandler : GenericPanelHandler
	{
		/// <summary>
		/// Threshold copied from the descriptor: idle values at or above it mean fast mode, values
		/// below it mean slow mode.
		/// </summary>
		private float switchModeRatio;

		private HDES_BDZP_RabbitTurtleMode _descFunctions;

		private bool _isEngineRunning;

		private bool _isInitialAnimation;

		/// <summary>
		/// -1 is the resting state. Any other value arms the hide-on-return-to-minus-one logic in
		/// IndicatorsAnimation, and 0 lets idle changes through while the engine is off.
		/// </summary>
		private int _keyState = -1;

		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			_descFunctions = base.GetComponent<HDES_BDZP_RabbitTurtleMode>();
			switchModeRatio = _descFunctions.switchModeRatio;
			base.InitializeComponent(screen, descriptor);
		}

		protected override void SubscribeToBus()
		{
			databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
			databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
			databus.SubscribeOnChangeValue(DataBusKey.IdleControl, SwitchRabbitTurtleMode);
		}

		protected override void UnsubscribeToBus()
		{
			databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
			databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
			databus.UnsubscribeOnChangeValue(DataBusKey.IdleControl, SwitchRabbitTurtleMode);
		}

		protected override void SetInitialValues()
		{
			base.SetInitialValues();
			// Starts from engine off, with both indicators hidden, until the bus reports
			// otherwise.
			IsEngineRunning(new DataBusObject(DataBusKey.EngineRunning, false));
			ForceDisplayIndicators(state: false);
		}

		private void SwitchRabbitTurtleMode(DataBusObject dataBusObject)
		{
			// This reduces to "engine off and _keyState not 0", so updates pass when the engine
			// runs or when the key state is exactly 0.
			if (!_isEngineRunning && (_keyState != 0 || _isEngineRunning))
			{
				return;
			}
			if (!_isInitialAnimation)
			{
				// The boxed value must be a float, or the cast throws. With a ratio of 0.5, a
				// value of 0.7 lights fast and writes RabbitMode true and TurtleMode false, while
				// exactly 0.5 also counts as fast.
				float num = (float)dataBusObject.Value;
				SetActive(_descFunctions.FastMode, num >= switchModeRatio);
				SetActive(_descFunctions.SlowMode, num < switchModeRatio);
				databus.Write(DataBusKey.RabbitMode, num >= switchModeRatio);
				databus.Write(DataBusKey.TurtleMode, num < switchModeRatio);
			}
		}

		private void IndicatorsAnimation(DataBusObject dataBusObject)
		{
			if (_keyState == -1)
			{
				_keyState = (int)dataBusObject.Value;
				if (_keyState != -1)
				{
					// Started by name, because StopCoroutine with a string only stops coroutines
					// that were started with the same string.
					StartCoroutine("InitialAnimation", 2f);
				}
			}
			else if (_keyState != -1)
			{
				// A change between two values other than -1 (for example 0 to 1) only updates
				// _keyState and does not restart the animation.
				_keyState = (int)dataBusObject.Value;
				if (_keyState == -1)
				{
					// Returning to -1 hides both indicators and cancels a running animation, so
					// the delayed DisplayIndicators never runs for it.
					ForceDisplayIndicators(state: false);
					StopCoroutine("InitialAnimation");
					_isInitialAnimation = false;
				}
			}
		}

		private System.Collections.IEnumerator InitialAnimation(float seconds)
		{
			_isInitialAnimation = true;
			ForceDisplayIndicators(state: true);
			yield return new WaitForSeconds(seconds);
			DisplayIndicators(state: false);
			_isInitialAnimation = false;
		}

		private void DisplayIndicators(bool state)
		{
			// Reads the current IdleControl value from the bus, so the indicators reflect the
			// latest idle value even if it changed during the animation.
			SetActive(_descFunctions.FastMode, databus.Read<float>(DataBusKey.IdleControl) >= switchModeRatio);
			SetActive(_descFunctions.SlowMode, databus.Read<float>(DataBusKey.IdleControl) < switchModeRatio);
		}

		private void ForceDisplayIndicators(bool state)
		{
			SetActive(_descFunctions.FastMode, state);
			SetActive(_descFunctions.SlowMode, state);
		}

		private void IsEngineRunning(DataBusObject dataBusObject)
		{
			_isEngineRunning = (bool)dataBusObject.Value;
		}
	}
}
