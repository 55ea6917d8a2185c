/*
 * The state of one sound a SoundPlayer is playing: its ID, its name, the AudioSource that plays it,
 * the volume it was given and, while it fades out, the fade speed. Reset clears it for reuse.
 */
using UnityEngine;

namespace ZenvoRix.SoundInternal
{
    public class SoundEvent
    {
        public int id;
        public string name;
        public AudioSource source;
        public float volume;
        public float fadeSpeed;

        public bool IsFading
        {
            get { return this.fadeSpeed > 0f; }
        }

        public void Reset()
        {
            this.id = 0;
            this.name = null;
            this.source = null;
            this.volume = 1f;
            this.fadeSpeed = 0f;
        }
    }
}
