// Stand-in for the engine's audio: AudioSource (play state only, nothing is heard), AudioClip, AudioListener.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        double startTime;

        public AudioClip clip;
        public float pitch = 1f;
        public float volume = 1f;
        public bool loop;

        public void Play() { playing = true; startTime = Engine.now; }
        public void Stop() => playing = false;

        // True from Play until Stop, or until a non-looping clip has played for its length.
        public bool isPlaying
        {
            get
            {
                if (playing && !loop && clip != null && Engine.now >= startTime + clip.length) playing = false;
                return playing;
            }
        }
    }
}
