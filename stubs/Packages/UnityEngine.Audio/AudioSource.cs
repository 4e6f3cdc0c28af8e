// Stand-in for Unity's AudioSource: holds its clip and settings; nothing is heard.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip _clip;
        [SerializeField]
        private float _volume = 1f;
        [SerializeField]
        private float _pitch = 1f;
        [SerializeField]
        private bool _mute;

        public AudioClip clip
        {
            get => _clip;
            set => _clip = value;
        }

        /// <summary>The volume, from 0 to 1.</summary>
        public float volume
        {
            get => _volume;
            set => _volume = Mathf.Clamp01(value);
        }

        public float pitch
        {
            get => _pitch;
            set => _pitch = value;
        }

        public bool mute
        {
            get => _mute;
            set => _mute = value;
        }

        /// <summary>Plays the clip: audio is not simulated, so nothing happens.</summary>
        public void Play()
        {
        }

        /// <summary>Plays the clip once over the current one: audio is not simulated, so nothing happens.</summary>
        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
