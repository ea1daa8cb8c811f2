// Stand-in for Unity's engine (UnityEngine.AudioSource): no sound is made; the playing state is kept.
namespace UnityEngine
{
    /// <summary>
    /// Clips carry no length here, so a source that started playing a clip plays on.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
