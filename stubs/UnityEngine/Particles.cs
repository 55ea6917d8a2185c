// Stand-in for the Unity engine (UnityEngine): particle systems. Nothing is simulated or drawn; a
// ParticleSystem keeps its values, whether it plays and how many particles were emitted.
namespace UnityEngine
{
    public partial class ParticleSystem : Component
    {
        private bool playing;
        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; } = true;
        public float duration { get; set; } = 5f;
        public float time { get; set; }
        public float startDelay { get; set; }
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float startRotation { get; set; }
        public Color startColor { get; set; } = Color.white;
        public float gravityModifier { get; set; }
        public bool enableEmission { get; set; } = true;
        public float emissionRate { get; set; } = 10f;
        public int particleCount { get; private set; }
        public bool isPlaying => playing;
        public bool isStopped => !playing;
        public bool isPaused { get; private set; }

        public void Play() => Play(true);
        public void Play(bool withChildren) { playing = true; isPaused = false; if (withChildren) foreach (var c in Children()) c.Play(false); }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { playing = false; isPaused = false; time = 0f; if (withChildren) foreach (var c in Children()) c.Stop(false); }
        public void Pause() { playing = false; isPaused = true; }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { particleCount = 0; if (withChildren) foreach (var c in Children()) c.Clear(false); }
        /// <summary>
        /// Particles never expire in this stub, so the count only rises until Clear. Unity removes
        /// each particle when its lifetime ends and caps the count at maxParticles.
        /// </summary>
        public void Emit(int count) => particleCount += count;
        public bool IsAlive() => playing || particleCount > 0;

        private System.Collections.Generic.IEnumerable<ParticleSystem> Children()
        {
            foreach (var c in GetComponentsInChildren<ParticleSystem>()) if (c != this) yield return c;
        }

        internal override void OnOwnerActivated() { if (playOnAwake) Play(false); }
        internal override void OnOwnerDeactivated() { playing = false; }
    }
}
