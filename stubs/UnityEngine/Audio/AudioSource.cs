// Stand-in for Unity's AudioSource (the engine is not rebuilt): no sound; the play state runs on the unscaled clock and ends with the clip.
namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1, m_Pitch = 1, m_MinDistance = 1, m_SpatialBlend;
        [SerializeField] bool m_Loop, m_Mute, m_PlayOnAwake = true;
        [SerializeField] AudioRolloffMode m_RolloffMode = AudioRolloffMode.Logarithmic;
        int state;
        float pos, since;

        public AudioClip clip { get { return m_Clip; } set { Stop(); m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { Tick(); m_Pitch = value; } }
        public bool loop { get { return m_Loop; } set { Tick(); m_Loop = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public AudioRolloffMode rolloffMode { get { return m_RolloffMode; } set { m_RolloffMode = value; } }
        public float minDistance { get { return m_MinDistance; } set { m_MinDistance = value; } }
        public float spatialBlend { get { return m_SpatialBlend; } set { m_SpatialBlend = Mathf.Clamp01(value); } }

        public bool isPlaying { get { Tick(); return state == 1 && enabled && gameObject.activeInHierarchy; } }

        public float time
        {
            get { Tick(); return pos; }
            set { Tick(); pos = value; }
        }

        void Tick()
        {
            float now = Time.realtimeSinceStartup;
            if (state == 1)
            {
                // A negative pitch still moves the position forward in this stub, unlike Unity,
                // where it plays the clip backwards.
                pos += (now - since) * Mathf.Abs(m_Pitch);
                float len = m_Clip.length;
                if (pos >= len)
                {
                    if (m_Loop && len > 0) pos %= len;
                    else { state = 0; pos = 0; }
                }
            }
            since = now;
        }

        public void Play()
        {
            if (m_Clip == null) return;
            Tick();
            if (state != 2) pos = 0;
            state = 1;
        }

        public void Pause() { Tick(); if (state == 1) state = 2; }
        public void Stop() { state = 0; pos = 0; }
    }
}
