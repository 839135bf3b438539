// Stand-in for UnityEngine.ParticleSystem: keeps whether it was played; no particles are made.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
    }
}
