// Stand-in for the engine's AudioSource (and AudioRolloffMode). Nothing is heard: a played clip counts as
// playing for its length in unscaled time, or until stopped when it loops; never while the source is off.
namespace UnityEngine
{
    public enum AudioRolloffMode { Linear = 1 }

    public class AudioSource : Behaviour
    {
        bool playing;

        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float time;
        public float maxDistance;
        public AudioRolloffMode rolloffMode;

        public bool isPlaying { get { return playing && isActiveAndEnabled; } }

        public void Play()
        {
            time = 0f;
            playing = clip != null;
        }

        public void Stop()
        {
            time = 0f;
            playing = false;
        }

        internal override void EngineUpdate()
        {
            if (!playing)
                return;
            time += Time.unscaledDeltaTime;
            if (time >= clip.length)
            {
                if (loop)
                    time %= clip.length;
                else
                    Stop();
            }
        }
    }
}
