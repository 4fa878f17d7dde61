// Stand-in for UnityEngine.Camera (Unity engine, not available here): holds its view settings and
// draws nothing; Camera.main is the first enabled camera tagged "MainCamera", as in Unity.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public RenderTexture targetTexture;

        // the 3.x name of fieldOfView
        public float fov { get { return fieldOfView; } set { fieldOfView = value; } }

        public void Render() { }

        public static Camera main
        {
            get
            {
                foreach (Object o in FindObjectsOfType(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.tag == "MainCamera") return c;
                }
                return null;
            }
        }
    }
}
