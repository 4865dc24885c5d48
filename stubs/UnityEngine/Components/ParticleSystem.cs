// Stand-in for UnityEngine's ParticleSystem (Unity is not available here): only whether it plays; no particles exist.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        /// <summary>
        /// Stays true until Stop; a non-looping Unity system stops by itself.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;

        public void Clear() { }
    }
}
