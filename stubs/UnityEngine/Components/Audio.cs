// Stand-in for Unity's AudioSource, AudioListener and AudioClip (AudioModule): play state timed by the clip length; nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] int m_Samples, m_Channels = 1, m_Frequency = 44100;
        public float length => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, m_Samples = lengthSamples, m_Channels = channels, m_Frequency = frequency };
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour, IHostDescribable
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f, m_Pitch = 1f;
        [SerializeField] bool m_Loop, m_Mute, m_PlayOnAwake = true;
        [System.NonSerialized] public AudioClip lastPlayedClip;
        float _oneShotEnd;

        public bool isPlaying => Time.time < _oneShotEnd;

        float EndOf(AudioClip c) => Time.time + c.length / Mathf.Max(Mathf.Abs(m_Pitch), 1e-3f);

        bool CanPlay()
        {
            if (enabled && gameObject.activeInHierarchy) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            // A null clip is dropped silently here, where Unity logs a warning; volumeScale is
            // ignored.
            if (clip == null || !CanPlay()) return;
            _oneShotEnd = Mathf.Max(_oneShotEnd, EndOf(clip));
            lastPlayedClip = clip;
        }

        public string HostDescribe() => "audio last played: " + (lastPlayedClip == null ? "(none)" : lastPlayedClip.name) + (isPlaying ? " [playing]" : "");
    }
}
