// Stand-in for UnityEngine.AudioSource: playback is reported on the console instead of heard.
using System.Globalization;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private float m_Volume = 1f;

        public AudioClip clip
        {
            get => m_Clip;
            set => m_Clip = value;
        }

        public float pitch
        {
            get => m_Pitch;
            set => m_Pitch = value;
        }

        public float volume
        {
            get => m_Volume;
            set => m_Volume = Mathf.Clamp01(value);
        }

        /// <summary>
        /// Stays true until Stop is called, since no clip ever finishes here; Unity clears it when
        /// playback ends.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (!m_Clip) return;
            isPlaying = true;
            Debug.Log($"[audio] {owner.name} plays {m_Clip.name} pitch {Format(m_Pitch)}");
        }

        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip clip)
        {
            if (!clip) return;
            Debug.Log($"[audio] {owner.name} plays one shot {clip.name} pitch {Format(m_Pitch)}");
        }

        private static string Format(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);
    }
}
