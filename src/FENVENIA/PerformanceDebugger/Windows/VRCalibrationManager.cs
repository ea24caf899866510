/*
 * Singleton debug window that, when an XR device is present, offers one button to open or close
 * the VR calibration window beside itself. The ResetRecenter action shows or hides this window
 * together with any window it opened. The toggle called at injection flips show from true to
 * false, so it starts hidden. The input unsubscription is in DoEnd, which BaseWindow's OnDestroy
 * calls.
 */
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.XR;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
	public class VRCalibrationManager : BaseWindow
	{
		private bool show = true;
		private IInputService inputService;

		#region WindowSetup
		private readonly Vector2 size = new Vector2(190, 100);
		protected override Vector2 WindowSize()
		{
			return size;
		}

		protected override string WindowName()
		{
			return "VR Calibration";
		}
		#endregion
		
		private Dictionary<WindowsID.Id, BaseWindow> showingWindows = new Dictionary<WindowsID.Id, BaseWindow>();
		private Vector2 scroll = Vector2.zero;
		
		private DiContainer container;

		[Inject]
		private void OnInject(IInputService inputService, DiContainer container)
		{
			this.inputService = inputService;
			this.container = container;
			if(inputService.IsServiceReady)
			{
				InitSystem(null);
			}
			else
			{
				inputService.OnServiceReady += InitSystem;
			}
			
			ChangeAllWindowsStatus(new InputEventData());
		}

		private void InitSystem(IService service)
		{
			if(service != null)
				inputService.OnServiceReady -= InitSystem;
			inputService.SubscribeButtonPressed(ChangeAllWindowsStatus, InputActionID.ResetRecenter);
		}

		protected override void DoEnd()
		{
			base.DoEnd();
			if(inputService!=null)
				inputService.UnsubscribeButtonPressed(ChangeAllWindowsStatus, InputActionID.ResetRecenter);
		}

		private void ChangeAllWindowsStatus(InputEventData data)
		{
			show = !show;

			foreach (BaseWindow w in showingWindows.Values)
			{
				w.enabled = show;
			}
			
			enabled = show;
		}

		private void ResetHeadPosition(InputEventData inputData)
		{
			if (!XRUtils.DeviceIsPresent())
				return;

			InputTracking.Recenter();
			XRDevice.SetTrackingSpaceType(TrackingSpaceType.Stationary);
		}

		#region StartEnd
		protected override void DoStart()
		{
			// Only the first instance stays; any later copy destroys its own object.
			if(FindObjectsOfType<VRCalibrationManager>().Length > 1)
			{
				Destroy(gameObject);
				return;
			}
		}
		#endregion

		#region Manager
		/// <summary>
		/// Print all options
		/// </summary>
		protected override void PrintWindow()
		{	
			scroll = GUILayout.BeginScrollView(scroll);
			if (XRUtils.DeviceIsPresent())
			{
				PrintButton(WindowsID.Id.VRCalibration);
			}
			else
			{
				GUILayout.Label("VR device is not present");
			}

			GUILayout.EndScrollView();
		}

		private void PrintButton(WindowsID.Id id)
		{
			GUILayout.BeginHorizontal();
			if (GUILayout.Button(id.ToString()))
			{
				SwitchWindow(id);
			}
			
			GUILayout.EndHorizontal();
		}

		private void SwitchWindow(WindowsID.Id id)
		{
			if (!showingWindows.ContainsKey(id))
			{
				ShowWindow(id);
			}
			else
			{
				HideWindow(id);
			}
		}

		private void ShowWindow(WindowsID.Id id)
		{

			GameObject g = new GameObject(id.ToString());
			var window = (BaseWindow)g.AddComponent(WindowsID.GetTypeForId(id));
			
			// Without a container the window is added without injection.
			if (container != null)
			{
				container.Inject(window);
			}
			
			g.transform.parent = transform;
			
			// The enum value doubles as the GUI window id.
			window.windowIndex = (int)id;
			// Docks the new window to the right edge of this one at the same height: with this
			// window at x 10 and width 190, it opens at x 200.
			window.windowPosition.x = windowPosition.x + windowPosition.width;
			window.windowPosition.y = windowPosition.y;
			
			showingWindows[id] = window;
		}

		private void HideWindow(WindowsID.Id id)
		{
			Destroy(showingWindows[id].gameObject);
			showingWindows.Remove(id);
		}
		
		public bool IsOpen(WindowsID.Id id)
		{
			return showingWindows.ContainsKey(id);
		}
		#endregion 
	}
}
