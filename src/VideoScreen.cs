/*
 * Plays one video file, the video root path plus the name given by SetParams, through the attached
 * VideoPlayer. When playback ends it hides the screen through the service.
 */
using System.Collections;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Zenject;

public class VideoScreen : SpecialScreen
{
    [Inject] private ITrainingManagerSceneService sceneService;

    [Inject] private ISpecialScreenService specialScreens;

    [SerializeField] private Canvas canvas;
    
    private VideoPlayer videoPlayer;

    private string videoName;

    private void Start()
    {
        if (string.IsNullOrEmpty(GetVideoPath()))
        {
            specialScreens.HideScreen(SpecialScreenID.Video);
        }

        canvas.overrideSorting = true;
        // Started by name, so SetParams can stop this same coroutine by name.
        StartCoroutine("PlayVideo");
    }

    public override void SetParams(params object[] optionals)
    {
        videoName = (string)optionals[0];
        // videoPlayer is assigned only once PlayVideo has run. Before Start the name is just
        // stored; later a new name restarts playback with the new file.
        if (videoPlayer != null)
        {
            StopCoroutine("PlayVideo");
            StopVideo();
            StartCoroutine("PlayVideo");
        }
    }

    private void OnDisable()
    {
        videoPlayer.Stop();
    }

    private IEnumerator PlayVideo()
    {
        videoPlayer = GetComponent<VideoPlayer>();

        videoPlayer.Stop();

        videoPlayer.url = GetVideoPath();

        videoPlayer.Prepare();
        
        // Preparation and playback are polled once per frame; isPlaying also turns false if the
        // player is paused or stopped.
        while (!videoPlayer.isPrepared)
        {
            yield return null;
        }
        
        videoPlayer.Play();

        while (videoPlayer.isPlaying)
        {
            yield return null;
        }

        StopVideo();

        specialScreens.HideScreen(SpecialScreenID.Video);
    }

    private void StopVideo()
    {
        videoPlayer.Stop();
        // Frees the render texture's GPU memory; Unity recreates it when it is next drawn to.
        videoPlayer.targetTexture.Release();
    }

    private string GetVideoPath()
    {
        return sceneService.VideoPathRoot() + "/" + videoName;
    }

}
