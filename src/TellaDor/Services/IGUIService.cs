/*
 * Declares the global, disposable UI service. It shows and hides messages, stacks popups, switches
 * and creates screens, and hands out monitors, sprite atlases, animation definitions and HUD
 * elements. Screen changes are driven by string triggers, with optional data and a signal
 * callback. Initialize reports its outcome through a callback that takes a bool, two ints and a
 * string.
 */
using TellaDor.ZMS;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using TellaDor.HUD;

namespace TellaDor.Services
{
	public interface IGUIService : IGlobalService, System.IDisposable
	{
		IEventHUB EventHUB { get; }
		void EnableMonitors(bool enable);

		List<HUDMonitor> GetMonitors { get; }

		IHScreen CurrentScreen { get; }

		void ShowMessage(IHUDMessage message);

		void ShowMessage(string message);

		void ShowMessage();

		void HideMessage();

		void HideMessage(IHUDMessage message);

		/// <summary>
		/// The eight ShowPopup overloads combine an optional prefab key, an optional signal
		/// callback and an optional POPUP_CLOSE_MODE for popups that are already stacked. Each
		/// overload returns the opened panel.
		/// </summary>
		IPopupPanel ShowPopup(IPopupData data);

		IPopupPanel ShowPopup(IPopupData data, string prefabKey);

		IPopupPanel ShowPopup(IPopupData data, Func<string, bool> signalCallback);

		IPopupPanel ShowPopup(IPopupData data, string prefabKey, Func<string, bool> signalCallback);

		IPopupPanel ShowPopup(IPopupData data, POPUP_CLOSE_MODE closeStackedPopups);

		IPopupPanel ShowPopup(IPopupData data, string prefabKey, POPUP_CLOSE_MODE closeStackedPopups);

		IPopupPanel ShowPopup(IPopupData data, Func<string, bool> signalCallback, POPUP_CLOSE_MODE closeStackedPopups);

		IPopupPanel ShowPopup(IPopupData data, string prefabKey, Func<string, bool> signalCallback, POPUP_CLOSE_MODE closeStackedPopups);

		IPopupPanel ShowConfigurationNoAvailablePopup();

		void CloseAllPopups();

		void CloseLastPopup();

		void CreateStaticScreen(string screenNameId, object screenData, Func<string, bool> signalCallback);

		void DestroyStaticScreen(string screenNameID);

		void ChangeScreen(string trigger);

		void ChangeScreen(string trigger, object screenData);

		void ChangeScreen(string trigger, object screenData, Func<string, bool> signalCallback);

		void EvaluatePopupSignal(string trigger);

		void Initialize(Action<bool, int, int, string> callback);

		void HideAllScreens();

		GameObject GetUIRoot();

		SpriteAtlas GetSpriteAtlas(string keyName, Action<UnityEngine.Object> onAtlasReady);

		void NotifyEventMessage(IGUIServiceMessage guiMessage);

		IAnimDefinition GetAnimationDefinition(string name);

		HWidget CreateHUDElement(string type, GameObject parent);

		void SubscribeSceneGUI(ISceneGUIService sceneGuiService);

		GameObject CreateScreen(string prefabName);

		GameObject CreatePrefab(string prefabName);

		bool IsVRActive { get; }
	}
}
