/*
 * Loads a screen layout resource chosen by whether VR is active, activates extra physical displays
 * when that layout spans more than one, and then answers layout questions for cameras and
 * canvases. GlobalInitialization must run first, since every query reads the loaded layout.
 * Cameras are created on first request and cached per display index in two pools, one for HUD and
 * one for every other type, all parented under this component's object.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.Services.VR;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace TellaDor.Services
{
	public class GlobalCameraService : MonoBehaviour, IGlobalCameraService
	{
		[Inject] IConfiguration _configuration;
        [Inject] IGlobalVRService _globalVrService;

        public event ServiceReady OnServiceReady;
		public event ServiceInitializationFailed OnServiceFailed;

		/// <summary>
		/// Reports the runtime type's full name, so a subclass reports its own name.
		/// </summary>
		public string ServiceName { get { return this.GetType().ToString(); } }
		public bool IsServiceReady { get; private set; }

		public bool IsMultiDisplay { get; private set; }

		private ScreensConfiguration _screensConfiguration;

		public void GlobalInitialization()
		{
            string resourceName;
            // The VR flag selects between two configuration keys, and the value found is used as
            // the Resources path below.
            if (_globalVrService.IsVR())
            {
                _configuration.TryGetValue("Product_Screens_Configuration_VR", out resourceName);
            }
            else
            {
                _configuration.TryGetValue("Product_Screens_Configuration", out resourceName);
            }
			

			_screensConfiguration = Resources.Load<ScreensConfiguration>(resourceName);

			// Multi-display means at least one screen targets a display other than 0; indices 0,
			// 0, 1 give true, while all zeros give false and skip activation.
			IsMultiDisplay = !_screensConfiguration.screens.TrueForAll((ScreenConfiguration scr) => scr.displayIndex == 0);
			if (IsMultiDisplay) ActivateScreens();
			FinishInitialization();
		}
		/// <summary>
		/// Make sures that all the active displays are in resolution mode according to the configuration resource.
		/// </summary>
		private void ActivateScreens()
		{
			// For each connected display, the first layout entry naming its index supplies the
			// resolution, and displays that no entry names stay inactive; the third argument is
			// the refresh rate passed to Display.Activate.
			Display[] displays = Display.displays;

			for (int i = 0; i < displays.Length; i++)
			{
				List<ScreenConfiguration> screens = _screensConfiguration.screens.Where(cfg => cfg.displayIndex == i).ToList();
				if (screens.Count == 0) continue;
				displays[i].Activate((int)screens[0].resolution.x, (int)screens[0].resolution.y, 50);
			}

		}

		private void FinishInitialization()
		{
			// The flag is set before the event fires so handlers already see the service as ready.
			IsServiceReady = true;
			if (ObjectUtil.IsNotNull(OnServiceReady)) OnServiceReady(this);
		}


		/// <summary>
		/// Returns a Unity camera for the specified index and of the given type. 
		/// </summary>
		/// <param name="index">Display index</param>
		/// <param name="type">Type of camera HUD es the only one so far.</param>
		/// <returns>Empty Gameobject with a Camera component configured.</returns>
		public Camera GetCamera(int index, MDCameraType type)
		{
			// HUD requests and all other types draw from separate pools, so one display index can
			// hold a HUD camera and a game camera at the same time.
			if (type == MDCameraType.HUD)
			{
				return GetCamera(index, type, ref _hudCameras);
			}

			return GetCamera(index, type, ref _gameCameras);
		}

		/// <summary>
		/// Uility method for implementations of GetCamera
		/// </summary>
		private Camera GetCamera(int index, MDCameraType type, ref Dictionary<int, Camera> pool)
		{
			Camera cam;
			// A cached camera is re-enabled and returned as is; the type argument only affects the
			// name of a new camera, and settings from earlier use are kept.
			if (pool.ContainsKey(index))
			{
				cam = pool[index];
				cam.enabled = true;
				return cam;
			}
			else
			{
				//Create camera
				GameObject camHolder = new GameObject(string.Format("Camera_{0}_{1}", index, type));
				// Parenting keeps the cameras in the service's hierarchy; a new HUD camera for
				// index 1 is named Camera_1_HUD.
				camHolder.transform.parent = this.transform;

				cam = camHolder.AddComponent<Camera>();
				cam.targetDisplay = index;
				pool[index] = cam;
				return cam;
			}
		}

		public void SetDisplay(Camera camera, ScreenConfiguration.ScreenPosition position)
		{
			// First throws InvalidOperationException when no screen has this position; only the
			// Eyes position renders to both stereo eyes, and every other position renders without
			// stereo.
			camera.targetDisplay = _screensConfiguration.screens.First(cfg => cfg.screenPosition == position).displayIndex;
			camera.stereoTargetEye = position == ScreenConfiguration.ScreenPosition.Eyes ? StereoTargetEyeMask.Both : StereoTargetEyeMask.None;
		}

		public void SetDisplay(Canvas canvas, ScreenConfiguration.ScreenPosition position)
		{
			canvas.targetDisplay = _screensConfiguration.screens.First(cfg => cfg.screenPosition == position).displayIndex;
		}

		public void SetViewportRect(Camera camera, ScreenConfiguration.ScreenPosition position, bool isGlobalViewport = false)
		{
			// With several displays, or when a global viewport is requested, the camera fills its
			// whole target.
			if (IsMultiDisplay | isGlobalViewport)
			{
				camera.rect = new Rect(0, 0, 1, 1);
				return;
			}

			// On one display the screen is split into equal vertical strips in layout order; with
			// three screens and the position at list index 2, the rect starts at x 0.667 with
			// width 0.333.
			float width = 1f / _screensConfiguration.screens.Count;
			int index = _screensConfiguration.screens.IndexOf(_screensConfiguration.screens.First(scr => scr.screenPosition == position));
			camera.rect = new Rect(width * index, 0, width, 1);
		}

		public float Width(ScreenConfiguration.ScreenPosition position)
		{
			return _screensConfiguration.screens.First(scr => scr.screenPosition == position).resolution.x;
		}

		public float Height(ScreenConfiguration.ScreenPosition position)
		{
			return _screensConfiguration.screens.First(scr => scr.screenPosition == position).resolution.y;
		}

		public float FullWidth(List<ScreenConfiguration.ScreenPosition> positions)
		{
			// Widths add up and FullHeight takes the tallest, so 1920x1080 plus 1280x1024 gives
			// 3200 by 1080; with no matching position Sum returns 0, but Max throws.
			return _screensConfiguration.screens.Where(c => positions.Contains(c.screenPosition)).Sum(c => c.resolution.x);
		}
		public float FullHeight(List<ScreenConfiguration.ScreenPosition> positions)
		{
			return _screensConfiguration.screens.Where(c => positions.Contains(c.screenPosition)).Max(c => c.resolution.y);
		}

		public int NumLogicScreens()
		{
			return _screensConfiguration.screens.Count;
		}

		public ScreensConfiguration GetScreensConfig()
		{
			return _screensConfiguration;
		}

		/// <summary>
		/// Camera pools keyed by display index, filled by GetCamera and kept for the service's
		/// lifetime.
		/// </summary>
		Dictionary<int, Camera> _hudCameras = new Dictionary<int, Camera>();
		Dictionary<int, Camera> _gameCameras = new Dictionary<int, Camera>();
	}

}
