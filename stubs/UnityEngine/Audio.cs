// Stand-in for the Unity engine (UnityEngine): audio. No sound is output; an AudioSource keeps its values and
// isPlaying stays true for the clip's length (scaled by pitch) unless it loops.
using System;

namespace UnityEngine
{
    public partial class AudioClip : Object
    {
        private float lengthField;
        public float length => lengthField;
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        /// <summary>
        /// Fixed at false in this stub; in Unity it reports the clip's load-in-background import
        /// setting.
        /// </summary>
        public bool loadInBackground => false;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, lengthField = frequency > 0 ? (float)lengthSamples / frequency : 0f };
    }

    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

    public partial class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float panStereo { get; set; }
        public int priority { get; set; } = 128;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool bypassEffects { get; set; }
        [NonSerialized] private bool playing, paused;
        [NonSerialized] private float playTime, startAt;
        [NonSerialized] private AudioClip lastOneShot;

        public bool isPlaying => playing && !paused && isActiveAndEnabled;
        public float time { get => playTime; set => playTime = value; }
        public int timeSamples { get => clip == null ? 0 : (int)(playTime * clip.frequency); set => playTime = clip == null ? 0 : (float)value / clip.frequency; }
        /// <summary>The clip last given to PlayOneShot (the engine does not expose this; kept for the frame loop).</summary>
        internal AudioClip LastOneShot => lastOneShot;

        public AudioSource() { EngineHost.FrameTick += Tick; }

        public void Play() { if (clip == null) return; playing = true; paused = false; playTime = 0f; startAt = Time.time; }
        /// <summary>
        /// The delay is ignored here and the clip starts at once; in Unity the argument postpones
        /// the start by that many samples.
        /// </summary>
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) { Play(); startAt = Time.time + delay; }
        /// <summary>
        /// The time is ignored and the clip starts at once; in Unity it starts when
        /// AudioSettings.dspTime reaches that time.
        /// </summary>
        public void PlayScheduled(double time) => Play();
        public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1f);
        public void PlayOneShot(AudioClip c, float volumeScale)
        {
            if (c == null) return;
            lastOneShot = c;
            if (!playing) { playing = true; paused = false; playTime = 0f; startAt = Time.time; oneShotLength = c.length; }
        }
        [NonSerialized] private float oneShotLength = -1f;
        public void Stop() { playing = false; paused = false; playTime = 0f; oneShotLength = -1f; }
        public void Pause() { paused = true; }
        public void UnPause() { paused = false; }
        /// <summary>
        /// Does nothing in this stub; Unity creates a temporary object at the position that plays
        /// the clip and is then destroyed.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }

        private void Tick(float dt)
        {
            if (destroyed) { EngineHost.FrameTick -= Tick; return; }
            if (!playing || paused || Time.time < startAt) return;
            playTime += dt * Mathf.Abs(pitch);
            var len = oneShotLength >= 0f ? oneShotLength : clip != null ? clip.length : 0f;
            if (playTime >= len)
            {
                if (loop && oneShotLength < 0f && len > 0f) playTime %= len;
                else Stop();
            }
        }

        internal override void OnOwnerActivated() { if (playOnAwake && clip != null && !playing) Play(); }
        internal override void OnOwnerDeactivated() => Stop();
    }

    public partial class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public partial class AudioReverbZone : Behaviour { }
}
