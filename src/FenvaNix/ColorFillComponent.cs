/*
 * Builds one draggable polygon piece for the color fill panel from a ColorfillSheetData row. The
 * constructor adds DragHandle, ImagePlus, a PolygonCollider2D and mesh components. It then scales
 * the row's coordinates into both the collider path and the mesh vertices and copies the row's
 * triangle indices. DoUpdate rewrites the mesh from those arrays each frame. DragHandle events
 * move the RectTransform while keeping the pointer offset taken when the drag began, and DoClean
 * detaches them. ImagePlus reads the collider so that only pointer hits inside the polygon reach
 * this piece.
 */
using UnityEngine;


namespace FenvaNix {
    public class ColorFillComponent : WPoolUIComponent {
        private int config_id;

        private DragHandle dragHandle;

        private ImagePlus imagePlus;

        private PolygonCollider2D polygonCollider2D;

        private UnityEngine.Vector2[] points;

        private Vector3[] vertices;

        private int[] triangles;

        private MeshFilter meshFilter;

        private MeshRenderer meshRenderer;

        private Mesh this_mesh;

        /// <summary>
        /// Multiplies every sheet coordinate after it is scaled by a tenth of the RectTransform
        /// size.
        /// </summary>
        private float scale = 2f;

        /// <summary>
        /// Offset between the pointer and the piece's local position, recorded when a drag begins
        /// and kept for the rest of the drag.
        /// </summary>
        private float delta_x;
        private float delta_y;

        public ColorFillComponent(Transform parent, int _config_id) :
            base("colorfill/cfpanel_item", parent) {
            config_id = _config_id;

            InitComponent();
        }
        private void InitComponent() {
            dragHandle = gameObject.AddComponent<DragHandle>();
            AddComponentDragHandle();

            imagePlus = gameObject.AddComponent<ImagePlus>();
            // Keeps the image's RGB and sets its alpha to 0.2.
            imagePlus.color = new Color(imagePlus.color.r, imagePlus.color.g, imagePlus.color.b, 0.2f);
            polygonCollider2D = gameObject.AddComponent<PolygonCollider2D>();
            meshFilter = gameObject.AddComponent<MeshFilter>();
            meshRenderer = gameObject.AddComponent<MeshRenderer>();

            // Keeps this filter's mesh so that DoUpdate can refill it every frame.
            this_mesh = meshFilter.mesh;

            InitData();
        }
        private void InitData() {
            ColorfillRowData rowData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<ColorfillSheetData>().GetRowData(config_id);
            var pointsList = rowData.jigsaw_coordinates;
            vertices = new Vector3[pointsList.Count];
            points = new Vector2[pointsList.Count];

            float max_x = 0;
            float max_y = 0;

            int index = 0;
            foreach (var item in pointsList) {
                var x = item.list[0] * rectTf.sizeDelta.x / 10f * scale;
                var y = item.list[1] * rectTf.sizeDelta.y / 10f * scale;
                if (max_x < x) {
                    max_x = x;
                }

                if (max_y < y) {
                    max_y = y;
                }

                points[index] = new Vector2(x, y);
                vertices[index] = new Vector3(x, y, 0);
                index++;
            }
            polygonCollider2D.pathCount = 1;
            polygonCollider2D.points = points;

            // The size becomes the largest scaled x and y. Both maxima start at 0, so the result
            // is never negative.
            rectTf.sizeDelta = new Vector2(max_x, max_y);

            // The index count is (points − 3) * 3. For example, 6 points give 9 indices, which is
            // 3 triangles, taken in order from render_information.
            var num = (pointsList.Count - 1 - 2) * 3;
            triangles = new int[num];

            for (int i = 0; i < num; i++) {
                triangles[i] = rowData.render_information[i];
            }
        }

        public override void DoUpdate() {
            base.DoUpdate();

            if (this_mesh != null) {
                // Clearing first lets the vertex array be replaced without the old triangle
                // indices being checked against it.
                this_mesh.Clear();
                this_mesh.vertices = vertices;
                this_mesh.triangles = triangles;
            }
        }
        public override void DoClean() {
            base.DoClean();
            delComponentDragHandle();
        }

        public override void DoDestroy() {
            base.DoDestroy();
        }

        private void AddComponentDragHandle() {
            dragHandle.OnBeginDragCB += OnBeginDragCB;
            dragHandle.OnDragCB += OnDragCB;
            dragHandle.OnEndDragCB += OnEndDragCB;
            dragHandle.OnPointerDownCB += OnPointerDownCB;
            dragHandle.OnPointerUpCB += OnPointerUpCB;

        }
        private void delComponentDragHandle() {
            dragHandle.OnBeginDragCB -= OnBeginDragCB;
            dragHandle.OnDragCB -= OnDragCB;
            dragHandle.OnEndDragCB -= OnEndDragCB;
            dragHandle.OnPointerDownCB -= OnPointerDownCB;
            dragHandle.OnPointerUpCB -= OnPointerUpCB;
        }

        public void OnBeginDragCB(UnityEngine.EventSystems.PointerEventData eventData) {
            delta_x = Input.mousePosition.x - rectTf.localPosition.x;
            delta_y = Input.mousePosition.y - rectTf.localPosition.y;
        }

        public void OnDragCB(UnityEngine.EventSystems.PointerEventData eventData) {
            // Subtracting the stored offset keeps the piece at the same distance from the pointer,
            // so it does not jump to the pointer's position.
            var x = (Input.mousePosition.x - delta_x);
            var y = (Input.mousePosition.y - delta_y);
            rectTf.localPosition = new UnityEngine.Vector3(x, y, rectTf.localPosition.z);
        }
        public void OnEndDragCB(UnityEngine.EventSystems.PointerEventData eventData) {

        }
        public void OnPointerDownCB(UnityEngine.EventSystems.PointerEventData eventData) {

        }
        public void OnPointerUpCB(UnityEngine.EventSystems.PointerEventData eventData) {
        }

        /// <summary>
        /// True from the frame the left mouse button goes down until the frame it is released.
        /// </summary>
        bool isDown;
        /// <summary>
        /// Polls mouse button 0. Press and release each call their handler once, and while the
        /// button is held the collision check runs every frame.
        /// </summary>
        void DoEventUpdate() {
            if (Input.GetMouseButtonDown(0)) {
                isDown = true;
                onTouchedBegan();
            }

            if (Input.GetMouseButtonUp(0)) {
                isDown = false;
                onTouchedEnded();
            }

            if (isDown) {
                onTouchedMoved();
            }
        }

        private void onTouchedBegan() {
            Debug.Log("ColorFillComponent:onTouchedBegan ()");
            checkCollision();
        }
        private void onTouchedMoved() {
            Debug.Log("ColorFillComponent:onTouchedMoved ()");
            checkCollision();
        }
        private void onTouchedEnded() {
            Debug.Log("ColorFillComponent:onTouchedEnded ()");
        }

        private void checkCollision() {

            var camera = WEntry.instance.GetManager<UIManager>().camera;
            var screenVector3 = new Vector3(Input.mousePosition.x,
                                          Input.mousePosition.y, camera.nearClipPlane);
            // The screen point is placed at the camera's near clip plane before it is converted to
            // world space.
            Vector3 worldPos = camera.ScreenToWorldPoint(screenVector3);
            Vector3 cameraDir = camera.transform.forward; //do not use camera.transform.position

            // RaycastHit2D converts to true only when a collider was hit.
            var ray = Physics2D.Raycast(worldPos, cameraDir);

            if (ray) {
                Debug.Log("ColorFillComponent:checkCollision()");
            }
        }

    }
}
