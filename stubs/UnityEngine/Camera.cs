// Stand-in for Unity's Camera (the engine is not rebuilt): a perspective projection onto the host's screen size.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        const float Near = 0.3f;
        [SerializeField] float m_FieldOfView = 60f;
        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }

        public static Camera main
        {
            get
            {
                foreach (Object o in FindObjectsOfType(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                }
                return null;
            }
        }

        // Half the view's height at distance 1, and the screen's width over height.
        float Tan => (float)Math.Tan(m_FieldOfView * Math.PI / 360.0);
        static float Aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// Projection here is always perspective onto the whole screen; Unity's orthographic mode
        /// and viewport rect are not taken into account.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = l.z * Tan;
            return new Vector3((l.x / (h * Aspect) * 0.5f + 0.5f) * Screen.width, (l.y / h * 0.5f + 0.5f) * Screen.height, l.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) => transform.position + transform.rotation * Local(s, s.z);

        public Ray ScreenPointToRay(Vector3 s)
        {
            Vector3 l = Local(s, Near);
            return new Ray(transform.position + transform.rotation * l, transform.rotation * l);
        }

        Vector3 Local(Vector3 s, float z)
        {
            float h = z * Tan;
            return new Vector3((s.x / Screen.width * 2f - 1f) * h * Aspect, (s.y / Screen.height * 2f - 1f) * h, z);
        }
    }
}
