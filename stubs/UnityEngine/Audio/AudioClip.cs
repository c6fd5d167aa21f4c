// Stand-in for Unity's AudioClip and AudioListener (the engine is not rebuilt): a named length of silence, and a listener that hears nothing.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        float seconds;

        AudioClip() { }

        public float length { get { return seconds; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, seconds = frequency > 0 ? (float)lengthSamples / frequency : 0 };
        }
    }

    public class AudioListener : Behaviour { }
}
