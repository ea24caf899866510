/*
 * Declares the global input service, queried by integer action ids that GetActionId resolves from
 * names and that GetActionAxis and GetActionButtons list. Buttons can be polled for held, pressed
 * or released state and press timing, and axes are read as floats. Callbacks receiving
 * InputEventData can instead be subscribed and unsubscribed per action id.
 */
using System;
using Zenject;

namespace TellaDor.Services
{
	public interface IInputService : IGlobalService, IInitializable
	{
		int[] GetActionAxis();
		int[] GetActionButtons();

		bool GetAnyButton();
		bool GetButton(int actionButton);
		bool GetButtonUp(int actionButton);
		bool GetButtonDown(int actionButton);
		double GetButtonTimePressed(int actionButton);
		bool GetButtonTimedPressUp(int actionId, float time, float maxTime);
		bool GetButtonTimedPressDown(int actionId, float pressedTime);
		bool GetButtonTimedPress(int actionId, float pressedTime);

		float GetAxis(int actionAxis);

        void SubscribeAxis(Action<InputEventData> callback, int action);
        void SubscribeButtonPressed(Action<InputEventData> callback, int action);
        void SubscribeButtonReleased(Action<InputEventData> callback, int action);

        void UnsubscribeAxis(Action<InputEventData> callback, int action);
        void UnsubscribeButtonPressed(Action<InputEventData> callback, int action);
        void UnsubscribeButtonReleased(Action<InputEventData> callback, int action);

		int GetActionId(string actionName);
    }
}
