// Stand-in for the VLC video plugin's PlayVLC component: keeps which stream is open; nothing is decoded or shown.
using UnityEngine;

/// <summary>
/// Plays a network video stream (the instructor's Foscam IP camera) on the object's screen through
/// the VLC player. It keeps which stream is open; with no video output in this build nothing is
/// decoded, and the screen just shows the stream as playing or stopped.
/// </summary>
public class PlayVLC : MonoBehaviour
{
    /// <summary>
    /// The stream being played, empty when stopped.
    /// </summary>
    public string CurrentUrl { get; private set; } = string.Empty;

    public bool IsPlaying { get; private set; }

    /// <summary>
    /// Opens the camera's stream; a call with the stream already open restarts it.
    /// </summary>
    public void PlayFoscam(string url)
    {
        if (IsPlaying)
        {
            StopVideo();
        }
        CurrentUrl = url ?? string.Empty;
        IsPlaying = !string.IsNullOrEmpty(CurrentUrl);
        Debug.Log(string.Format("[PlayVLC] Play {0}", CurrentUrl));
    }

    public void StopFoscam()
    {
        StopVideo();
    }

    /// <summary>
    /// Closes the stream; stopping a stopped player does nothing.
    /// </summary>
    public void StopVideo()
    {
        if (!IsPlaying)
        {
            return;
        }
        Debug.Log(string.Format("[PlayVLC] Stop {0}", CurrentUrl));
        IsPlaying = false;
        CurrentUrl = string.Empty;
    }

    private void OnDestroy()
    {
        StopVideo();
    }
}
