// Stand-in of Unity's ParticleSystem: holds its play state and the values set; simulates no particles.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public float duration { get; set; } = 5f;
        public float time { get; set; }
        public bool enableEmission { get; set; } = true;
        public Color startColor { get; set; } = Color.white;
        public float startLifetime { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public int particleCount => 0;

        public void Play(bool withChildren = true) { isPlaying = true; if (withChildren) ForChildren(p => p.Play(false)); }
        public void Stop(bool withChildren = true) { isPlaying = false; if (withChildren) ForChildren(p => p.Stop(false)); }
        public void Clear(bool withChildren = true) { time = 0f; }
        public void Emit(int count) { }
        // No particles are ever alive, so a system is alive only while it plays.
        public bool IsAlive(bool withChildren = true) => isPlaying;

        void ForChildren(System.Action<ParticleSystem> act)
        {
            foreach (var p in GetComponentsInChildren<ParticleSystem>())
                if (p != this) act(p);
        }
    }
}
