/*
 * A world-space cursor for the line game. It is inactive from construction, and while a touch is
 * held it follows the pointer as converted through the gaming camera.
 */
using UnityEngine;

namespace FenvaNix
{
    public class LineCursor : LineEntity
    {
        private LineGamingScene _gamingScene;

        public LineCursor(LineGamingScene scene)
            : base(0, 0, scene)
        {
            transform.gameObject.SetActive(false);
            _gamingScene = scene;
            LoadGameObject("bundle_resources/assets/wmodels/line_action/cursor.prefab.bundle", false);
        }

        public override void DoUpdate()
        {
            base.DoUpdate();
            if (MyTools.isTouchDown())
            {
                // Input.mousePosition is in screen pixels; ScreenToWorldPoint maps it into the
                // world space of the gaming camera.
                transform.position = _gamingScene.gamingCamera.camera.ScreenToWorldPoint(Input.mousePosition);
            }
        }

        public override void DoDestroy()
        {
            // The object is made active again before the base destroy runs.
            transform.gameObject.SetActive(true);
            base.DoDestroy();
        }
    }
}
