// Stand-in for UnityEngine's audio: a speaker that reports what it plays through Engine.log.
using System.Globalization;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }

        void OnEnable()
        {
            if (playOnAwake && clip != null) Play();
        }

        // Restarts the clip; nothing plays without one.
        public void Play()
        {
            if (clip == null) return;
            isPlaying = true;
            Engine.log("[audio] play " + clip.name + " volume " + volume.ToString("0.00", CultureInfo.InvariantCulture));
        }

        public void Stop()
        {
            if (!isPlaying) return;
            isPlaying = false;
            Engine.log("[audio] stop " + clip?.name);
        }
    }
}
