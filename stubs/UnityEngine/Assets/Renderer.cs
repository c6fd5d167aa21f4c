// Stand-in for Unity's Renderer and LineRenderer (the engine is not rebuilt): nothing is drawn; materials, flags and bounds are kept.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        [SerializeField] int m_LightmapIndex = -1;
        [SerializeField] Vector4 m_LightmapScaleOffset = new Vector4(1, 1, 0, 0);

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public int lightmapIndex { get { return m_LightmapIndex; } set { m_LightmapIndex = value; } }
        public Vector4 lightmapScaleOffset { get { return m_LightmapScaleOffset; } set { m_LightmapScaleOffset = value; } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }

        public Material material
        {
            get { return m_Materials.Length > 0 ? Own(0) : null; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++) if (m_Materials[i] != null) Own(i); // an empty slot stays empty
                return (Material[])m_Materials.Clone();
            }
            set { m_Materials = (Material[])value.Clone(); }
        }

        Material Own(int i)
        {
            Material m = m_Materials[i];
            if (m == null || m.owner != this)
            {
                m = m == null ? new Material(Shader.Find("Standard")) : new Material(m) { name = m.name + " (Instance)" };
                m.owner = this;
                m_Materials[i] = m;
            }
            return m;
        }

        /// <summary>
        /// These bounds are those of a unit cube placed by the transform, whatever is rendered,
        /// while Unity's come from the renderer's actual geometry.
        /// </summary>
        public virtual Bounds bounds
        {
            get
            {
                Vector3 min = Vector3.zero, max = Vector3.zero;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 p = transform.TransformPoint(new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
                    Grow(ref min, ref max, p, i == 0);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        internal static void Grow(ref Vector3 min, ref Vector3 max, Vector3 p, bool first)
        {
            if (first) { min = max = p; return; }
            min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
            max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
        }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = { Vector3.zero, new Vector3(0, 0, 1) };
        [SerializeField] float m_StartWidth = 1, m_EndWidth = 1;
        [SerializeField] bool m_UseWorldSpace = true;

        public bool useWorldSpace { get { return m_UseWorldSpace; } set { m_UseWorldSpace = value; } }

        public void SetVertexCount(int count) { System.Array.Resize(ref m_Positions, count); }
        public void SetWidth(float start, float end) { m_StartWidth = start; m_EndWidth = end; }
        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }

        /// <summary>
        /// Only the points are boxed here; the start and end widths are left out, while Unity's
        /// line bounds take the line's width in.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                if (m_Positions.Length == 0) return new Bounds(transform.position, Vector3.zero);
                Vector3 min = Vector3.zero, max = Vector3.zero;
                for (int i = 0; i < m_Positions.Length; i++)
                    Grow(ref min, ref max, m_UseWorldSpace ? m_Positions[i] : transform.TransformPoint(m_Positions[i]), i == 0);
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }
}
