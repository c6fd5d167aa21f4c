// Stand-in for Unity's ParticleSystem (the engine is not rebuilt): no particles, only its play state and clock.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        float t, since;
        bool playing;

        public float time
        {
            get { return playing ? t + Time.time - since : t; }
            set { t = value; since = Time.time; }
        }

        public void Play()
        {
            if (playing) return;
            playing = true;
            since = Time.time;
        }
    }
}
