// Stand-in for Unity's Canvas and CanvasRenderer (the engine is not rebuilt): nothing is drawn; the renderer keeps its alpha.
namespace UnityEngine
{
    public class Canvas : Behaviour { }

    public class CanvasRenderer : Component
    {
        float alpha = 1;

        public void SetAlpha(float alpha) { this.alpha = alpha; }
    }
}
