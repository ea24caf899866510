/*
 * After injection, listens for the frame-rate service's ready event and then registers this
 * GameObject's Camera with HIGH priority. The flag stays true once set, so each later ready event
 * calls SubscribeCamera again.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services;

public class CameraToFrameRateSubscriber : MonoBehaviour
{
	[Inject]
	private IFrameRateService frameRateService;

	private bool framerate;

	[Inject]
	private void PrepareToSubscribe()
	{
		frameRateService.OnServiceReady += CheckIfCanSubscribe;
	}

	private void CheckIfCanSubscribe(IService service)
	{
		framerate = service.ServiceName == frameRateService.ServiceName || framerate;

		if (framerate)
		{
			DoSubscribe();
		}
	}

	private void DoSubscribe()
	{
		frameRateService.SubscribeCamera (GetComponent<Camera> (), TellaDor.Services.FrameRateService.Priority.HIGH, null);
	}
}
