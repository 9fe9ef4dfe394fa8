// Stand-in for Unity's audio: nothing is heard. A source knows what it plays; a one-shot effect
// that is not muted is reported to the host as a sound.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public bool loop;
        public AudioClip clip;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        bool _playing;

        public bool isPlaying { get { return _playing; } }
        public void Play() { _playing = clip != null; }
        public void Stop() { _playing = false; }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null && !mute) Host.Report("sound: " + clip.name);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}
