// Stand-in for UnityEngine.Video (VideoPlayer, VideoClip): no decoding here; the player keeps its
// source, target and position (time and frame), steps one frame at the source's frame rate and
// rewinds to 0 on Stop.
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double frameRate = 30;
        public ulong frameCount;

        public double length => frameRate > 0 ? frameCount / frameRate : 0;
    }

    public class VideoPlayer : Behaviour
    {
        /// <summary>The frame rate used for a url source, whose file is not read here.</summary>
        public const double UrlFrameRate = 30;

        public string url = "";
        public VideoClip clip;
        public RenderTexture targetTexture;
        public bool waitForFirstFrame = true;
        public bool playOnAwake = true;

        public long frame { get; set; }
        public bool isPlaying { get; private set; }
        public float frameRate => (float)(clip != null ? clip.frameRate : UrlFrameRate);

        public double time
        {
            get { return frameRate > 0 ? frame / (double)frameRate : 0; }
            set { frame = (long)System.Math.Round(value * frameRate); }
        }

        public void Play()
        {
            isPlaying = true;
        }

        /// <summary>Moves one frame on at once and pauses, as Unity does.</summary>
        public void StepForward()
        {
            isPlaying = false;
            frame++;
        }

        /// <summary>Stops playback and sets the time back to 0.</summary>
        public void Stop()
        {
            isPlaying = false;
            frame = 0;
        }
    }
}
