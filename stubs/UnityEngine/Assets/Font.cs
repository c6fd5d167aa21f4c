// Stand-in for Unity's Font, FontStyle and GUISkin (the engine is not rebuilt): named blank assets.
namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public class GUISkin : Object { }
}
