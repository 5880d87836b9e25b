// Stand-in for Unity (UnityEngine): audio sources and clips hold what is set on them. There is
// no audio device: the frame runner hands OnAudioFilterRead silence.
namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public static class AudioSettings
    {
        public static int outputSampleRate => 48000;
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1, pitch = 1, spatialBlend, minDistance = 1, maxDistance = 500, dopplerLevel = 1, time;
        public AudioRolloffMode rolloffMode;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
    }
}
