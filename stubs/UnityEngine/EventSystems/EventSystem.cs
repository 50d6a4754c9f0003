// Engine-internal pointer-event dispatcher of the Unity stand-in (stands in for Unity's EventSystem, input module and raycasters; not Unity's API shape).
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// Delivers pointer events to a named object as Unity's event system would once its raycast
    /// hit that object. Each event goes to the first object, from the target up its parents,
    /// that has an active and enabled component handling the event's interface; every such
    /// component of that object receives it. Before dispatching, the Input mouse position is put
    /// at the object's screen position (ScreenPosition). The target must be active in the
    /// hierarchy, and every enabled raycast-target Image on it must accept that point
    /// (Image.IsRaycastLocationValid, with EventCamera(target)); otherwise nothing is delivered.
    public static class EventSystem
    {
        /// Pointer down (IPointerDownHandler) on go. True when a handler received it.
        public static bool PointerDown(GameObject go)
        {
            PointerEventData data;
            if (!Aim(go, out data)) return false;
            return Dispatch<IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown(d)) != null;
        }

        /// Pointer up (IPointerUpHandler) on go. True when a handler received it.
        public static bool PointerUp(GameObject go)
        {
            PointerEventData data;
            if (!Aim(go, out data)) return false;
            return Dispatch<IPointerUpHandler>(go, data, (h, d) => h.OnPointerUp(d)) != null;
        }

        /// Click (IPointerClickHandler) on go: Button invokes onClick, Toggle flips. True when a
        /// handler received it. (The player's click command sends PointerDown, PointerUp, Click.)
        public static bool Click(GameObject go)
        {
            PointerEventData data;
            if (!Aim(go, out data)) return false;
            return Dispatch<IPointerClickHandler>(go, data, (h, d) => h.OnPointerClick(d)) != null;
        }

        /// A drag from go's screen position by delta pixels: pointer down; then, on the first
        /// object from go up that handles IDragHandler, begin drag, `steps` drag events each
        /// moving the Input mouse position (and PointerEventData.position/delta) by delta/steps,
        /// end drag; then pointer up. No click follows a drag. Mouse buttons are not changed.
        /// True when the pointer down or the drag reached a handler.
        public static bool Drag(GameObject go, Vector2 delta, int steps)
        {
            PointerEventData data;
            if (!Aim(go, out data)) return false;
            if (steps < 1) steps = 1;
            Vector2 start = data.position;
            bool handled = Dispatch<IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown(d)) != null;
            GameObject dragTarget = FindHandlerObject<IDragHandler>(go);
            if (dragTarget != null)
            {
                handled = true;
                data.delta = Vector2.zero;
                Execute<IBeginDragHandler>(dragTarget, data, (h, d) => h.OnBeginDrag(d));
                Vector2 previous = start;
                for (int i = 1; i <= steps; i++)
                {
                    Vector2 p = start + delta * ((float)i / steps);
                    Input.SetMousePosition(new Vector3(p.x, p.y, 0));
                    data.position = p;
                    data.delta = p - previous;
                    previous = p;
                    Execute<IDragHandler>(dragTarget, data, (h, d) => h.OnDrag(d));
                }
                Execute<IEndDragHandler>(dragTarget, data, (h, d) => h.OnEndDrag(d));
            }
            else
            {
                Vector2 end = start + delta;
                Input.SetMousePosition(new Vector3(end.x, end.y, 0));
                data.position = end;
                data.delta = delta;
            }
            if (go != null && go.activeInHierarchy)
                Dispatch<IPointerUpHandler>(go, data, (h, d) => h.OnPointerUp(d));
            return handled;
        }

        /// The screen position (pixels, origin bottom-left, z = 0) where the pointer is put for go.
        /// Objects whose root is named "Canvas" are UI of a screen-space canvas whose units are
        /// pixels from the screen's centre: position.xy + (Screen.width/2, Screen.height/2).
        /// Other objects: WorldCamera().WorldToScreenPoint(position), or the canvas rule when the
        /// scene has no camera.
        public static Vector3 ScreenPosition(GameObject go)
        {
            Vector3 p = go.transform.position;
            Camera cam = IsUI(go) ? null : WorldCamera();
            if (cam != null)
            {
                Vector3 s = cam.WorldToScreenPoint(p);
                return new Vector3(s.x, s.y, 0);
            }
            return new Vector3(p.x + Screen.width / 2f, p.y + Screen.height / 2f, 0);
        }

        /// The camera passed to IsRaycastLocationValid for go: for UI, the first active and
        /// enabled Camera inside the Canvas root's tree (the UI camera), else null; for other
        /// objects, WorldCamera().
        public static Camera EventCamera(GameObject go)
        {
            if (!IsUI(go)) return WorldCamera();
            Camera[] cams = go.transform.root.gameObject.GetComponentsInChildren<Camera>();
            foreach (Camera c in cams)
                if (c.isActiveAndEnabled) return c;
            return null;
        }

        /// The active and enabled camera of highest depth outside the Canvas tree (the first of
        /// equal depths in scene order); a camera inside the Canvas tree when there is no other.
        public static Camera WorldCamera()
        {
            Camera best = null;
            Camera uiCam = null;
            foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
            {
                foreach (Camera c in root.GetComponentsInChildren<Camera>())
                {
                    if (!c.isActiveAndEnabled) continue;
                    if (root.name == "Canvas")
                    {
                        if (uiCam == null) uiCam = c;
                        continue;
                    }
                    if (best == null || c.depth > best.depth) best = c;
                }
            }
            return best != null ? best : uiCam;
        }

        private static bool IsUI(GameObject go)
        {
            return go.transform.root.gameObject.name == "Canvas";
        }

        private static bool Aim(GameObject go, out PointerEventData data)
        {
            data = null;
            if (go == null || !go.activeInHierarchy) return false;
            Vector3 pos = ScreenPosition(go);
            Input.SetMousePosition(pos);
            if (!RaycastAccepts(go)) return false;
            data = new PointerEventData();
            data.position = new Vector2(pos.x, pos.y);
            data.pressPosition = data.position;
            data.delta = Vector2.zero;
            return true;
        }

        private static bool RaycastAccepts(GameObject go)
        {
            foreach (Image image in go.GetComponents<Image>())
            {
                if (!image.isActiveAndEnabled || !image.raycastTarget) continue;
                try
                {
                    Vector3 mouse = Input.mousePosition;
                    if (!image.IsRaycastLocationValid(new Vector2(mouse.x, mouse.y), EventCamera(go))) return false;
                }
                catch (Exception e)
                {
                    Debug.LogException(e, image);
                    return false;
                }
            }
            return true;
        }

        private static bool Accepts(object component)
        {
            Behaviour b = component as Behaviour;
            return b == null || b.isActiveAndEnabled;
        }

        private static GameObject FindHandlerObject<T>(GameObject go) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (T h in t.gameObject.GetComponents<T>())
                    if (Accepts(h)) return t.gameObject;
            }
            return null;
        }

        private static GameObject Dispatch<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> call) where T : class
        {
            GameObject target = FindHandlerObject<T>(go);
            if (target != null) Execute(target, data, call);
            return target;
        }

        private static void Execute<T>(GameObject target, PointerEventData data, Action<T, PointerEventData> call) where T : class
        {
            if (target == null || !target.activeInHierarchy) return;
            foreach (T h in target.GetComponents<T>())
            {
                if (!Accepts(h)) continue;
                try { call(h, data); }
                catch (Exception e) { Debug.LogException(e, h as Object); }
            }
        }
    }
}
