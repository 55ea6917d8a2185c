// Stand-in for the Unity engine (UnityEngine.Video): a VideoPlayer that decodes nothing but keeps time. With
// a clip it prepares on the next frame, plays for the clip's length and reaches its loop point; with no
// source it reports an error, as the engine does when a video cannot play.
using System;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip = 0, Url = 1 }
    public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }
    public enum VideoAudioOutputMode { None = 0, AudioSource = 1, Direct = 2 }

    public partial class VideoClip : Object
    {
        internal double lengthField;
        public double length => lengthField;
    }

    public partial class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);
        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;
        public event EventHandler started;
        public event ErrorEventHandler errorReceived;

        public VideoClip clip { get; set; }
        public string url { get; set; }
        public VideoSource source { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }
        public bool waitForFirstFrame { get; set; } = true;
        public bool skipOnDrop { get; set; } = true;
        public float playbackSpeed { get; set; } = 1f;
        public VideoRenderMode renderMode { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; } = VideoAudioOutputMode.AudioSource;
        public Camera targetCamera { get; set; }
        [NonSerialized] private AudioSource[] targets = new AudioSource[1];
        [NonSerialized] private bool playing, prepared, preparing;
        [NonSerialized] private double timeField;

        public VideoPlayer() { EngineHost.FrameTick += Tick; }

        public bool isPlaying => playing;
        public bool isPrepared => prepared;
        public double time { get => timeField; set => timeField = value; }
        public double length => clip != null ? clip.length : 0;
        /// <summary>
        /// Frames are counted at a fixed 30 per second whatever the clip, whereas Unity gives the
        /// index of the source's own current frame.
        /// </summary>
        public long frame => (long)(timeField * 30);
        /// <summary>
        /// Always one in this stub, whereas Unity reports the number of audio tracks in the current
        /// source.
        /// </summary>
        public ushort audioTrackCount => 1;
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) => targets[trackIndex] = source;
        public AudioSource GetTargetAudioSource(ushort trackIndex) => targets[trackIndex];

        public void Prepare() { if (!prepared) preparing = true; }
        public void Play()
        {
            if (!enabled) return;
            if (clip == null && string.IsNullOrEmpty(url))
            {
                EngineHost.AtNextFrame(() => errorReceived?.Invoke(this, "VideoPlayer cannot play: no video clip or URL is set."));
                return;
            }
            if (!prepared) preparing = true;
            playing = true;
        }
        public void Pause() => playing = false;
        public void Stop() { playing = false; prepared = false; preparing = false; timeField = 0; }

        private void Tick(float dt)
        {
            if (destroyed) { EngineHost.FrameTick -= Tick; return; }
            if (preparing) { preparing = false; prepared = true; prepareCompleted?.Invoke(this); if (playing) started?.Invoke(this); return; }
            if (!playing || !prepared || !isActiveAndEnabled) return;
            timeField += dt * playbackSpeed;
            if (timeField >= length)
            {
                if (isLooping) timeField -= length; else { playing = false; timeField = length; }
                loopPointReached?.Invoke(this);
            }
        }

        internal override void OnOwnerActivated() { if (playOnAwake) Play(); }
        internal override void OnOwnerDeactivated() => Stop();
    }
}
