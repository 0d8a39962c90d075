// Stand-in for the game engine (video): VideoPlayer keeps its settings; Prepare reports ready at once.
namespace UnityEngine.Video
{
    public enum VideoSource { Url = 1 }
    public enum VideoRenderMode { RenderTexture = 2 }
    public enum VideoAspectRatio { FitHorizontally = 2, Stretch = 5 }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler prepareCompleted;

        public VideoSource source { get; set; }
        public string url { get; set; }
        public bool isLooping { get; set; }
        public VideoRenderMode renderMode { get; set; }
        public RenderTexture targetTexture { get; set; }
        public VideoAspectRatio aspectRatio { get; set; } = VideoAspectRatio.FitHorizontally;
        public bool isPrepared { get; private set; }

        public void Prepare()
        {
            // Sets the flag and raises prepareCompleted at once, inside this call. Unity prepares
            // asynchronously and raises the event on a later frame.
            isPrepared = true;
            prepareCompleted?.Invoke(this);
        }
        public void Play()
        {
            if (!isPrepared) Prepare();
        }
    }
}
