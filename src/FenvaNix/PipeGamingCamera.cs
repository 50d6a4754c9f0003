/*
 * Sets up a Unity camera for the pipe scene as an orthographic view with a solid white background
 * that draws only layer 0.
 */
using UnityEngine;

namespace FenvaNix
{
    public class PipeGamingCamera : WCamera
    {
        private PipeGamingScene _scene;
        public PipeGamingCamera(Camera cam, PipeGamingScene scene)
            : base(cam)
        {
            _scene = scene;
            camera.clearFlags = CameraClearFlags.SolidColor;
            camera.backgroundColor = new Color(1, 1, 1, 1);
            camera.cullingMask = 1;
            camera.orthographic = true;
        }
    }
}
