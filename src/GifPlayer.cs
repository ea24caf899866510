/*
 * Plays a folder of PNG images as an animated special screen: each image is loaded through
 * UnityWebRequest into a Frame, and the Frame puts its texture on the RawImage for one frame
 * interval. The load for the next image runs while the current one is shown, and each Frame
 * destroys its own texture on Release. The screen hides itself through the service after the last
 * frame.
 */
using System.Collections;
using System.IO;
using System.Linq;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Zenject;

public class GifPlayer : SpecialScreen
{
    [Inject] private ITrainingManagerSceneService sceneService;
    [Inject] private ISpecialScreenService specialScreens;
    [SerializeField] private Canvas canvas;
    /// <summary>
    /// When true, a frame whose texture has not arrived yet is played as failed instead of being
    /// waited for. Late frames also get no display time.
    /// </summary>
    [SerializeField] private bool canSkipFrames = true;

    private float startTimeStamp;
    private RawImage image;
    private string gifFolderName;

    public float Fps { get; private set; }
    public bool IsPlaying { get; private set; }
    public int FramesPlayed { get; private set; }
    public int SuccessfulFramesPlayed { get; private set; }

    private void Start()
    {
        if (string.IsNullOrEmpty(GetGifPath()))
        {
            specialScreens.HideScreen(SpecialScreenID.Gif);
        }

        canvas.overrideSorting = true;
        image = GetComponent<RawImage>();
        StartCoroutine(PlayGif());
    }
    IEnumerator PlayGif()
    {
        image.enabled = false;
        var pngNames = GetAllPngNames(GetGifPath());
        var framesCount = pngNames.Length;

        // Set before the first load is awaited, so FrameTimeBudget counts that load time as
        // elapsed.
        startTimeStamp = Time.time;
        Frame shownFrame = null;
        Frame nextFrame = new Frame(image, pngNames[0]);
        Coroutine nextTextureLoading = StartCoroutine(nextFrame.GetTexture());
        // Only the first frame's load is always awaited, so playback never starts on an empty
        // image.
        yield return nextTextureLoading;

        for (int i = 0; i < framesCount - 1; ++i)
        {
            Coroutine loading = nextTextureLoading;
            Frame currentFrame = nextFrame;
            image.enabled = true;
            IsPlaying = true;
            nextFrame = new Frame(image, pngNames[i + 1]);
            nextTextureLoading = StartCoroutine(nextFrame.GetTexture());

            if (!canSkipFrames)
            {
                yield return loading;
            }

            yield return PlayFrame(currentFrame);
            // A shown texture stays on the image, so the previous successful frame is freed only
            // when a new one replaces it. A failed frame never touched the image and is freed at
            // once.
            if (currentFrame.Sucess)
            {
                shownFrame?.Release();
                shownFrame = currentFrame;
            }
            else
            {
                currentFrame.Release();
            }
        }
        // The last frame is played without awaiting its load, whatever canSkipFrames is.
        yield return PlayFrame(nextFrame);

        IsPlaying = false;
        specialScreens.HideScreen(SpecialScreenID.Gif);
        shownFrame?.Release();
        nextFrame.Release();
    }

    IEnumerator PlayFrame(Frame f)
    {
        float wait = FrameTimeBudget();
        yield return f.Play(wait);

        FramesPlayed++;
        if (f.Sucess)
        {
            SuccessfulFramesPlayed++;
        }
    }

    float FrameTimeBudget()
    {
        // Example: Fps 10 gives 0.1 s per frame. With 5 frames played the schedule is at 0.5 s, so
        // at 0.7 s elapsed with skipping allowed the next frame gets 0 s. At 0.4 s elapsed it gets
        // 0.1 s.
        float singleFrame = 1.0f / Fps;
        float elapsedTime = Time.time - startTimeStamp;
        float totalFrameTime = FramesPlayed * singleFrame;
        if (canSkipFrames && elapsedTime > totalFrameTime)
        {
            return 0f;
        }

        return singleFrame;
    }
    public override void SetParams(params object[] optionals)
    {
        // optionals[1] must be a boxed float, because unboxing a double or int with this cast
        // throws.
        gifFolderName = (string)optionals[0];
        Fps = (float)optionals[1];
    }

    private void OnDisable()
    {
        specialScreens.HideScreen(SpecialScreenID.Gif);
    }

    private string GetGifPath()
    {
        return sceneService.GifPathRoot() + "/" + gifFolderName;
    }

    private string[] GetAllPngNames(string folderName)
    {
        var info = new DirectoryInfo(folderName);
        return info.GetFiles("*.png").Select(file => file.FullName).ToArray();
    }

    private class Frame
    {
        private readonly RawImage image;
        private readonly string url;
        private Texture2D texture;
        private bool released;
        public bool Sucess { get; private set; }

        /// <summary>
        /// released is set first, so a texture that finishes loading later is destroyed in
        /// GetTexture.
        /// </summary>
        public void Release()
        {
            released = true;
            if (texture != null) Object.Destroy(texture);
        }

        public Frame(RawImage image, string url)
        {
            this.image = image;
            this.url = url;
            Sucess = false;
        }

        public IEnumerator Play(float wait)
        {
            // Success only tells whether the texture had arrived by play time. If it had not, the
            // image keeps its previous texture for the wait.
            Sucess = texture != null;
            if (Sucess)
            {
                image.texture = texture;
            }
            yield return new WaitForSeconds(wait);
        }

        public IEnumerator GetTexture()
        {
            if (texture != null) yield break;

            using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url))
            {
                yield return uwr.SendWebRequest();
                // A failed request only logs and leaves texture null, so Play reports the frame as
                // failed.
                if (uwr.isNetworkError || uwr.isHttpError)
                {
                    Debug.Log(uwr.error);
                }
                else
                {
                    texture = DownloadHandlerTexture.GetContent(uwr);
                    if (released) Object.Destroy(texture);
                }
            }
        }
    }
}
