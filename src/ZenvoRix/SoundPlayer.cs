/*
 * Plays sounds by name from its own table. Each Play borrows an AudioSource from an AudioSourcePool
 * and a SoundEvent from a SoundEventPool, and returns the event's ID from a SoundEventIDGenerator;
 * a finished one-shot, a stopped sound or a faded-out sound goes back to both pools. A player plays
 * either sounds or music: the static mute toggles silence every live player of that kind, and the
 * global AudioVolumeControl volume of that kind.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZenvoRix.SoundInternal;

namespace ZenvoRix
{
    /// <summary>
    /// Each sound it starts keeps a SoundEvent in events until Update, Stop or StopAll finishes it.
    /// </summary>
    public class SoundPlayer : MonoBehaviour
    {
        [Serializable]
        public class Sound
        {
            public string name;
            public AudioClip[] clips;
            public float volume = 1f;
            public float pitch = 1f;
            public bool loop;
        }

        /// <summary>
        /// Holds every player whose Initialize has run and that has not been destroyed, so the
        /// static mute toggles can reach their live sounds.
        /// </summary>
        private static readonly List<SoundPlayer> players = new List<SoundPlayer>();
        private static bool soundsMuted;
        /// <summary>
        /// These flags are read when a sound starts, so a sound started while its kind is muted
        /// begins muted.
        /// </summary>
        private static bool musicMuted;

        [SerializeField] private bool isMusic;
        [SerializeField] private AudioSource sourcePrefab;
        [SerializeField] private int poolSize = 8;
        [SerializeField] private Sound[] sounds = new Sound[0];

        private AudioSourcePool sourcePool;
        private SoundEventPool eventPool;
        private SoundEventIDGenerator idGenerator;
        private readonly List<SoundEvent> events = new List<SoundEvent>();

        private bool Muted
        {
            get { return this.isMusic ? musicMuted : soundsMuted; }
        }

        private void Awake()
        {
            this.Initialize();
        }

        /// <summary>
        /// The body runs once per player, since a non-null sourcePool marks it done. Play calls it
        /// too, so a Play made before Awake still finds its pools. Without a sourcePrefab, a bare
        /// child AudioSource that does not play on awake is handed to the pool instead.
        /// </summary>
        private void Initialize()
        {
            if (this.sourcePool != null)
            {
                return;
            }

            if (this.sourcePrefab == null)
            {
                this.sourcePrefab = new GameObject("SoundSource").AddComponent<AudioSource>();
                this.sourcePrefab.playOnAwake = false;
                this.sourcePrefab.transform.parent = this.transform;
            }

            this.sourcePool = new AudioSourcePool(this.sourcePrefab, this.poolSize, this.transform);
            this.eventPool = new SoundEventPool(this.poolSize);
            this.idGenerator = new SoundEventIDGenerator();
            players.Add(this);
        }

        private void OnDestroy()
        {
            players.Remove(this);
        }

        private void Update()
        {
            // The loop walks backward because Finish removes the current entry from events.
            for (int i = this.events.Count - 1; i >= 0; i--)
            {
                var soundEvent = this.events[i];
                if (soundEvent.source != null && soundEvent.IsFading)
                {
                    soundEvent.source.volume = Mathf.MoveTowards(soundEvent.source.volume, 0f, soundEvent.fadeSpeed * Time.deltaTime);
                }

                // An event ends when its source is destroyed, when its source has stopped playing
                // (a non-looping clip reached its end), or when it has faded to 0.
                if (soundEvent.source == null || !soundEvent.source.isPlaying || (soundEvent.IsFading && soundEvent.source.volume <= 0f))
                {
                    this.Finish(soundEvent);
                }
            }
        }

        public int Play(string name)
        {
            this.Initialize();
            // Takes the first table entry with this name. A missing name, or a sound with no
            // clips, logs a warning and returns -1.
            var sound = Array.Find(this.sounds, s => s.name == name);
            if (sound == null || sound.clips == null || sound.clips.Length == 0)
            {
                Debug.LogWarning("SoundPlayer " + this.name + " has no sound " + name);
                return -1;
            }

            var source = this.sourcePool.GetInstance();
            // Random.Range with int bounds excludes the upper bound, so a sound with 3 clips picks
            // index 0, 1 or 2.
            source.clip = sound.clips[UnityEngine.Random.Range(0, sound.clips.Length)];
            source.volume = sound.volume;
            source.pitch = sound.pitch;
            source.loop = sound.loop;
            source.mute = this.Muted;
            source.Play();

            var soundEvent = this.eventPool.GetInstance();
            soundEvent.Reset();
            soundEvent.id = this.idGenerator.GetID();
            soundEvent.name = name;
            soundEvent.source = source;
            // This keeps the table volume, so SetVolume with relative set to true scales from it
            // even after the source's volume has changed.
            soundEvent.volume = sound.volume;
            this.events.Add(soundEvent);
            return soundEvent.id;
        }

        public void Stop(int id, float fadeOut = -1)
        {
            var soundEvent = this.events.Find(e => e.id == id);
            if (soundEvent != null)
            {
                this.Stop(soundEvent, fadeOut);
            }
        }

        public void Stop(string name, float fadeOut = -1)
        {
            // FindAll returns a new list, so Finish can remove events from the field without
            // disturbing this loop.
            foreach (var soundEvent in this.events.FindAll(e => e.name == name))
            {
                this.Stop(soundEvent, fadeOut);
            }
        }

        private void Stop(SoundEvent soundEvent, float fadeOut)
        {
            // A fade happens only with a positive fadeOut on a source that is still audible. Zero,
            // the default -1, a missing source or a silent source all stop at once.
            if (fadeOut > 0f && soundEvent.source != null && soundEvent.source.volume > 0f)
            {
                // This is the volume lost per second, so the fade lasts fadeOut seconds: a source
                // at 0.8 with fadeOut 2 loses 0.4 a second. A second Stop during a fade recomputes
                // the speed from the current volume.
                soundEvent.fadeSpeed = soundEvent.source.volume / fadeOut;
            }
            else
            {
                this.Finish(soundEvent);
            }
        }

        public bool IsSoundPlaying(string name)
        {
            // A muted source still counts as playing.
            return this.events.Exists(e => e.name == name && e.source != null && e.source.isPlaying);
        }

        public void StopAll()
        {
            for (int i = this.events.Count - 1; i >= 0; i--)
            {
                this.Finish(this.events[i]);
            }
        }

        public void SetPitch(int id, float pitch)
        {
            var soundEvent = this.events.Find(e => e.id == id);
            if (soundEvent != null && soundEvent.source != null)
            {
                soundEvent.source.pitch = pitch;
            }
        }

        /// <param name="relative">Whether the volume is relative to the sound's volume in the table.</param>
        public void SetVolume(int id, float volume, bool relative)
        {
            var soundEvent = this.events.Find(e => e.id == id);
            // The call is ignored while a sound fades, so a volume change cannot undo a fade.
            if (soundEvent != null && soundEvent.source != null && !soundEvent.IsFading)
            {
                // With a table volume of 0.5, a relative 1.5 gives 0.75, while an absolute 1.5 is
                // clamped to 1.
                soundEvent.source.volume = Mathf.Clamp01(relative ? volume * soundEvent.volume : volume);
            }
        }

        private void Finish(SoundEvent soundEvent)
        {
            // The event is removed first so that Update and the lookups stop seeing it. The source
            // is stopped before it goes back to the pool so it does not keep sounding.
            this.events.Remove(soundEvent);
            if (soundEvent.source != null)
            {
                soundEvent.source.Stop();
                this.sourcePool.Recycle(soundEvent.source);
            }
            soundEvent.Reset();
            this.eventPool.Recycle(soundEvent);
        }

        /// <summary>
        /// Sets the flag for sounds started later, mutes or unmutes the live sounds of every
        /// non-music player, and sets the global sound volume to 0 or 1.
        /// </summary>
        public static void ToggleSoundsMute(bool mute)
        {
            soundsMuted = mute;
            ApplyMute(false, mute);
            AudioVolumeControl.SetSoundVolume(mute ? 0f : 1f);
        }

        public static void ToggleMusicMute(bool mute)
        {
            musicMuted = mute;
            ApplyMute(true, mute);
            AudioVolumeControl.SetMusicVolume(mute ? 0f : 1f);
        }

        private static void ApplyMute(bool music, bool mute)
        {
            foreach (var player in players)
            {
                if (player.isMusic != music)
                {
                    continue;
                }
                foreach (var soundEvent in player.events)
                {
                    if (soundEvent.source != null)
                    {
                        soundEvent.source.mute = mute;
                    }
                }
            }
        }
    }
}
