// Stand-in for Unity's audio: clips and sources hold their values; what plays is printed as "[audio] <clip>".
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            if (isPlaying) Debug.Output.WriteLine("[audio] " + clip.name);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null) Debug.Output.WriteLine("[audio] " + clip.name);
        }

        public void Stop() => isPlaying = false;
    }
}
