// Stand-in for Unity's uGUI graphics (Graphic, MaskableGraphic, VertexHelper, Text, Image, RawImage) (the engine is not rebuilt): state only, nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        int verts;

        public int currentVertCount { get { return verts; } }
        public void Clear() { verts = 0; }
        internal void AddQuad() { verts += 4; }
    }

    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        protected bool useLegacyMeshGeneration { get; set; } = true;

        /// <summary>
        /// Only counts four vertices here, whereas Unity's Graphic fills the helper with a quad
        /// covering its rect in its colour.
        /// </summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            vh.AddQuad();
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = string.Empty;
        [SerializeField] Font m_Font;
        [SerializeField] FontStyle m_FontStyle;

        public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] float m_FillAmount = 1;

        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
    }
}
