/*
 * Wraps a Unity camera for the line scene as a fixed orthographic view, and resizes it with a
 * bouncing tween whenever new level data arrives. The constructor sets up the camera once, and
 * ReSize then only animates the orthographic size.
 */
using UnityEngine;
using DG.Tweening;

namespace FenvaNix
{
    public class LineGamingCamera : WCamera
    {
        private LineScene _scene;
        public LineGamingCamera(Camera cam, LineScene scene)
            : base(cam)
        {
            _scene = scene;
            camera.clearFlags = CameraClearFlags.SolidColor;
            camera.backgroundColor = new Color32(48, 34, 51,255);
            // A mask of 1 draws layer 0 only.
            camera.cullingMask = 1;
            camera.orthographic = true;
            // A negative near plane lets the orthographic view include objects slightly behind the
            // camera's z position.
            camera.nearClipPlane = -1;
            camera.farClipPlane = 1;
            camera.depth = 0;
        }

        private LineLevelRowData _currentLevelData;
        public void ReSize(LineLevelRowData data)
        {
            // Passing the same data object or null starts no new tween.
            if(data!=_currentLevelData && data!=null)
            {
                _currentLevelData = data;
                // Orthographic size is half the visible height, so this sets the visible width to
                // row2column.y * width2height.x; e.g. 5 * 1.2 at aspect 0.5625 gives 6 / 0.5625 /
                // 2 ≈ 5.33, reached over 0.5 s.
                camera.DOOrthoSize(_currentLevelData.row2column.y*_currentLevelData.width2height.x/((float)Screen.width/Screen.height)/2,0.5f).SetEase(Ease.OutBounce);
            }
        }

    }
}
