// Stand-in for the Unity engine's audio (no engine here): a sound that plays prints `[sound] NAME`, nothing at volume 0.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.samples = lengthSamples;
            clip.channels = channels;
            clip.frequency = frequency;
            return clip;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        bool playing;
        float until;   // Time.time at which the sounds started here have ended

        public bool isPlaying { get { return playing && (loop || Time.time < until); } }

        public void Play()
        {
            if (clip == null || !Playable())
            {
                return;
            }
            playing = true;
            until = Time.time + clip.length;
            Sound(clip);
        }

        public void Stop()
        {
            playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        /// <summary>
        /// volumeScale is ignored here; Unity scales the one-shot's loudness by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !Playable())
            {
                return;
            }
            until = isPlaying ? Mathf.Max(until, Time.time + clip.length) : Time.time + clip.length;
            playing = true;
            Sound(clip);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            PlayClipAtPoint(clip, position, 1f);
        }

        /// <summary>
        /// Unity plays the clip from a temporary object at the position; here the position and
        /// volume are ignored and only the name is printed.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip != null)
            {
                Sound(clip);
            }
        }

        bool Playable()
        {
            return enabled && gameObject.activeInHierarchy;
        }

        static void Sound(AudioClip clip)
        {
            if (AudioListener.volume > 0f)
            {
                System.Console.WriteLine("[sound] " + clip.name);
            }
        }
    }
}
