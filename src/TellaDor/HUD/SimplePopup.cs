/*
 * Standard popup panel that fills title and message through localization from an IPopupData. It
 * shows accept and cancel buttons from the data's bit mask and wires each to the caller's callback
 * and signal. It can close itself after closeAt seconds, either by firing the default button's
 * signal or by auto-closing a button-less popup. In VR it can move onto the VR HUD camera. GoBack
 * and GoFront dim and restore it through its CanvasGroup when other popups stack on top.
 */
using System;
using System.Collections;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
	public class SimplePopup : MonoBehaviour, IPopupPanel, IStackable
	{
		public Text titleLabel;

		public Text messageLabel;

		public GameObject acceptButton;

		public GameObject cancelButton;

		[SerializeField]
		public Font staticArialFont;

		[SerializeField]
		public Font staticBureauFont;

		protected IGUIService _guiService;

		protected RectTransform rootPanel;

		private IAWSCameraService _cameraService;

		/// <summary>
		/// Read once at injection, so a later change of VR state is not seen by this popup.
		/// </summary>
		private bool _isVRActive;

		[Inject]
		protected ILocalizationService _localization;

		[Inject]
		private ISimulatorModes _simulatorModes;

		public IGUIService guiManager { get; set; }

		public IGUIService GUIService => _guiService;

		[Inject]
		private void Construct(ILocalizationService localization, IGUIService guiService, [InjectOptional] IAWSCameraService cameraService)
		{
			_localization = localization;
			_guiService = guiService;
			_cameraService = cameraService;
			_isVRActive = guiService.IsVRActive;
		}

		protected virtual void Awake()
		{
			rootPanel = base.gameObject.GetComponent<RectTransform>();
		}

		public virtual void Show(IPopupData data)
		{
			Show(data, null);
		}

		public virtual void Show(IPopupData data, Func<string, bool> callback)
		{
			const int ACCEPT = 1;
			const int DECLINE = 2;
			HDialogButton acceptDialogButton = null;
			HDialogButton cancelDialogButton = null;
			if (titleLabel != null)
			{
				// The label is hidden when the title is null or empty, but its text is still set
				// from the localization lookup.
				titleLabel.gameObject.SetActive(!string.IsNullOrEmpty(data.title));
				titleLabel.text = _localization.Get(data.title);
			}
			if (acceptButton != null || cancelButton != null)
			{
				if (acceptButton != null)
				{
					acceptDialogButton = acceptButton.GetComponent<HDialogButton>();
					acceptDialogButton.signalCallback = callback;
					// Enum.Parse throws when the signal string is not a name in DIALOG_SIGNAL.
					acceptDialogButton.DialogSignal = (DIALOG_SIGNAL)Enum.Parse(typeof(DIALOG_SIGNAL), data.acceptButtonSignal);
					// Example: buttons = 2 hides accept and shows cancel, while buttons = 3 shows
					// both.
					acceptButton.gameObject.SetActive((data.buttons & ACCEPT) == ACCEPT);
				}
				if (cancelButton != null)
				{
					cancelDialogButton = cancelButton.GetComponent<HDialogButton>();
					cancelDialogButton.signalCallback = callback;
					cancelDialogButton.DialogSignal = (DIALOG_SIGNAL)Enum.Parse(typeof(DIALOG_SIGNAL), data.cancelButtonSignal);
					cancelButton.gameObject.SetActive((data.buttons & DECLINE) == DECLINE);
				}
				// The timed close is only scheduled when at least one button object exists.
				if (data.closeAt > 0f)
				{
					// Any defaultButtonSignal other than "ACCEPT" picks the cancel button, or the
					// accept button when no cancel button exists.
					StartCoroutine(WaitForClose((data.defaultButtonSignal == "ACCEPT" || cancelDialogButton == null) ? acceptDialogButton : cancelDialogButton, data));
				}
			}
			// Auto-close only applies to button-less popups and reuses closeAt as its delay.
			if (data.buttons == PopUp.PopupType.NONE && data.autoClose)
			{
				StartCoroutine(AutoClose(data));
			}
			if (messageLabel != null)
			{
				messageLabel.text = _localization.Get(data.message);
				// VR placement needs the data flag, VR active at injection, a camera service, a
				// child Canvas and a main logic camera that implements IVRLogicCameraExtension.
				// The popup is then reparented under the HUD pivot with a reset local position and
				// rotation.
				if (data.ShowInVR && _isVRActive && _cameraService != null)
				{
					Canvas componentInChildren = GetComponentInChildren<Canvas>();
					if (componentInChildren != null && _cameraService.MainLogicCamera is IVRLogicCameraExtension iVRLogicCameraExtension)
					{
						componentInChildren.worldCamera = iVRLogicCameraExtension.VRHudCamera;
						TransformUtils.AddChildAndResetItsLocalPositionAndRotation(iVRLogicCameraExtension.HudPivot, base.transform);
					}
				}
				// Here the fonts are swapped without the resolution check in
				// CheckFontsAccordingResolution. This step and the focus change below only run
				// when a message label exists.
				CheckFontCharacter();
				EventSystem.current.SetSelectedGameObject(firtSelectedObject);
			}
		}

		public virtual void Close()
		{
		}

		protected void CheckFontsAccordingResolution()
		{
			// Example: a 720-pixel-high screen in neither instructor nor replay mode gets the font
			// swap, while a screen of 1080 pixels or more keeps the current fonts.
			if (Screen.height < 1080 && !_simulatorModes.IsInstructorMode() && !_simulatorModes.IsReplayMode())
			{
				CheckFontCharacter();
			}
		}

		public virtual void GoBack()
		{
			if (rootPanel != null)
			{
				CanvasGroup component = rootPanel.GetComponent<CanvasGroup>();
				if (component != null)
				{
					// Dims the popup when another one is stacked above it. This needs a
					// CanvasGroup on the root found in Awake.
					component.alpha = 0.2f;
				}
			}
		}

		public virtual void GoFront()
		{
			if (rootPanel != null)
			{
				CanvasGroup component = rootPanel.GetComponent<CanvasGroup>();
				if (component != null)
				{
					component.alpha = 1f;
				}
			}
		}

		private void CheckFontCharacter()
		{
			// The swap is skipped when no Arial replacement is assigned.
			if (staticArialFont == null)
			{
				return;
			}
			Text[] componentsInChildren = GetComponentsInChildren<Text>(includeInactive: true);
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				// The size is saved before the font changes and written back afterwards, so each
				// label keeps its own size.
				int fontSize = componentsInChildren[i].fontSize;
				// Labels are matched on "ARIAL" in their current font name, and any other font is
				// replaced with the Bureau font. Inactive children are included.
				componentsInChildren[i].font = (componentsInChildren[i].font.name.Contains("ARIAL") ? staticArialFont : staticBureauFont);
				componentsInChildren[i].fontSize = fontSize;
			}
		}

		public GameObject firtSelectedObject
		{
			get
			{
				// Initial focus prefers the accept button, then the cancel button, and falls back
				// to the popup's own GameObject.
				if (acceptButton != null)
				{
					return acceptButton;
				}
				if (cancelButton != null)
				{
					return cancelButton;
				}
				return base.gameObject;
			}
		}

		private IEnumerator WaitForClose(HDialogButton defaultSignalButton, IPopupData data)
		{
			yield return new WaitForSeconds(data.closeAt);
			if (defaultSignalButton.signalCallback != null)
			{
				// When the callback returns true, or when no callback was set, the GUI manager
				// evaluates the data's acceptButtonSignal after the delay.
				if (defaultSignalButton.signalCallback(defaultSignalButton.DialogSignal.ToString()))
				{
					guiManager.EvaluatePopupSignal(data.acceptButtonSignal);
				}
			}
			else
			{
				guiManager.EvaluatePopupSignal(data.acceptButtonSignal);
			}
		}

		private IEnumerator AutoClose(IPopupData data)
		{
			yield return new WaitForSeconds(data.closeAt);
			// Closes whichever popup is last in the GUI manager's list, not necessarily this one.
			guiManager.CloseLastPopup();
		}
	}
}
