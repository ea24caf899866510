/*
 * Declares a scene service that tracks the current frame rate and registers cameras with a render
 * priority and a rearview renderer.
 */
using UnityEngine;

namespace TellaDor.Services
{
	public interface IFrameRateService : ISceneService
	{
		int CurrentFps { get; }
		FrameRateService.FrameRateSetting RateSetting { get; }
		float WaitingTimeToRefresh { get; set; }

		void EnableCameras(bool enable);
		void SubscribeCamera(Camera camera, FrameRateService.Priority renderPriority, Renderer rearviewRenderer);
	}
}
