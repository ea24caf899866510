/*
 * Stops every PlayVLC video in the scene on request, before calling Application.Quit, and when the
 * application quits. The video list is gathered once in Start, so videos created later are not
 * stopped.
 */
using UnityEngine;

public class QuitVLCHelper : MonoBehaviour {

	PlayVLC[] videos;

	void Start () {
		videos = FindObjectsOfType<PlayVLC>();
	}

	public void QuitAllVideos()
	{
		foreach(PlayVLC video in videos)
			video.StopVideo();
	}

	//Call and quit videos and app
	public void QuitApplication()
	{
		foreach(PlayVLC video in videos)
			video.StopVideo();

		Application.Quit();
	}

	void OnApplicationQuit()
	{
		foreach(PlayVLC video in videos)
			video.StopVideo();
	}
}
