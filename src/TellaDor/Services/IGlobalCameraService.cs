/*
 * Declares the global service that fetches cameras by index and MDCameraType, and assigns cameras
 * and canvases to a screen position. It also reports the width and height of one position or of a
 * list of positions, along with the screen configuration and count.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services
{
	public interface IGlobalCameraService : IGlobalService
    {
		Camera GetCamera(int index, MDCameraType type);
		void SetDisplay(Camera camera, ScreenConfiguration.ScreenPosition position);
		void SetDisplay(Canvas canvas, ScreenConfiguration.ScreenPosition position);
		void SetViewportRect(Camera camera, ScreenConfiguration.ScreenPosition position, bool isGlobalViewport = false);

		float Width(ScreenConfiguration.ScreenPosition position);
		float Height(ScreenConfiguration.ScreenPosition position);
		float FullWidth(List<ScreenConfiguration.ScreenPosition> positions);
		float FullHeight(List<ScreenConfiguration.ScreenPosition> positions);

		bool IsMultiDisplay { get; }
		int NumLogicScreens();
		ScreensConfiguration GetScreensConfig();
	}
}
