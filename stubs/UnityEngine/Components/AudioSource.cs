// Stand-in for UnityEngine's AudioSource (Unity is not available here): nothing is heard; a clip plays for its length
// (placeholder clips are silent and 0 s long) or until stopped when looping.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private bool m_Loop;
        private bool _playing;
        private float _startedAt;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }

        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }

        public bool loop { get => m_Loop; set => m_Loop = value; }

        public bool isPlaying => _playing && m_Clip != null && (m_Loop || Time.unscaledTime - _startedAt < m_Clip.length);

        public void Play()
        {
            _playing = true;
            _startedAt = Time.unscaledTime;
        }

        public void Stop() => _playing = false;
    }
}
