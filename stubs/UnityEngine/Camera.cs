// Stand-in for Unity's UnityEngine.Camera (engine not available here): orthographic screen/world mapping.
namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4,
    }

    /// Screen and world points are mapped orthographically from the camera's position,
    /// orthographicSize and the Screen size, whatever the orthographic flag says.
    public sealed class Camera : Behaviour
    {
        private static Camera s_Main;

        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public int cullingMask = -1;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;

        /// The first enabled camera of an active scene object tagged as main; here: the first
        /// enabled camera in the scene.
        public static Camera main
        {
            get
            {
                if (IsAlive(s_Main) && s_Main.isActiveAndEnabled && s_Main.gameObject.m_InScene) return s_Main;
                s_Main = null;
                foreach (GameObject root in Engine.Roots())
                {
                    foreach (Camera c in root.GetComponentsInChildren<Camera>(false))
                    {
                        if (c.enabled) { s_Main = c; return c; }
                    }
                }
                return null;
            }
        }

        internal static void ResetMain() { s_Main = null; }

        private float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float k = UnitsPerPixel;
            return new Vector3(cam.x + (position.x - Screen.width / 2f) * k,
                               cam.y + (position.y - Screen.height / 2f) * k,
                               cam.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float k = UnitsPerPixel;
            return new Vector3((position.x - cam.x) / k + Screen.width / 2f,
                               (position.y - cam.y) / k + Screen.height / 2f,
                               position.z - cam.z);
        }
    }
}
