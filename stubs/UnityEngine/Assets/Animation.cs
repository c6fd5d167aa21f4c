// Stand-in for Unity's legacy Animation, AnimationClip and AnimationState (the engine is not rebuilt): clips by name, played on game time, nothing is moved.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueueMode { PlayNow = 2 }
    public enum PlayMode { StopAll = 4 }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class AnimationState
    {
        float pos, since;
        bool playing;

        internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; }

        public AnimationClip clip { get; private set; }
        public string name { get; private set; }
        public float length { get { return clip.length; } }

        internal bool Playing { get { Tick(); return playing; } }

        public float time
        {
            get { Tick(); return pos; }
            set { Tick(); pos = value; }
        }

        public float normalizedTime
        {
            get { return length > 0 ? time / length : 0; }
            set { time = value * length; }
        }

        void Tick()
        {
            if (!playing) return;
            pos += Time.time - since;
            since = Time.time;
            if (pos >= length) { playing = false; pos = 0; }
        }

        internal void Start() { Tick(); since = Time.time; playing = true; }
        internal void Stop() { playing = false; pos = 0; }
    }

    public class Animation : Behaviour
    {
        [SerializeField] AnimationClip m_Clip;
        [SerializeField] List<AnimationClip> m_Clips = new List<AnimationClip>();
        [SerializeField] List<string> m_Names = new List<string>();
        Dictionary<string, AnimationState> states;

        public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }

        public void AddClip(AnimationClip clip, string newName)
        {
            m_Clips.Add(clip);
            m_Names.Add(newName);
        }

        public AnimationState this[string name]
        {
            get
            {
                if (states == null) states = new Dictionary<string, AnimationState>();
                AnimationState s;
                if (states.TryGetValue(name, out s)) return s;
                int i = m_Names.IndexOf(name);
                AnimationClip c = i >= 0 ? m_Clips[i] : m_Clip != null && m_Clip.name == name ? m_Clip : null;
                if (c == null) return null;
                return states[name] = new AnimationState(c, name);
            }
        }

        public bool isPlaying
        {
            get
            {
                if (states != null) foreach (AnimationState s in states.Values) if (s.Playing) return true;
                return false;
            }
        }


        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            if (s == null) return false;
            foreach (AnimationState o in states.Values) if (o != s) o.Stop();
            if (!s.Playing) s.Start();
            return true;
        }

        /// <summary>
        /// The queue and mode arguments are ignored here: every state is stopped and the named one
        /// starts at once and is itself returned, while Unity with QueueMode.CompleteOthers waits
        /// for the others to end and plays a queued copy of the state.
        /// </summary>
        public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
        {
            AnimationState s = this[animation];
            if (s == null) return null;
            foreach (AnimationState o in states.Values) o.Stop();
            s.Start();
            return s;
        }

        public void Stop()
        {
            if (states != null) foreach (AnimationState s in states.Values) s.Stop();
        }
    }
}
