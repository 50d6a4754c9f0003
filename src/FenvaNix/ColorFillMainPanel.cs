using System.Collections.Generic;
using UnityEngine;

namespace FenvaNix {
    /// <summary>
    /// color fill按钮面板
    /// </summary>
    public class ColorFillMainPanel : WPanel {
        private RectTransform canvas_tf;

        private RectTransform GameObject_UI_RT;

        private Transform Panel_Items;

        private List<ColorFillComponent> list_component = new List<ColorFillComponent>();

        private GameObject shape_go;
        public ColorFillMainPanel() : base("cfpanel_main", int.MinValue) { }
        public override void DoStart() {
            base.DoStart();

            // Assumes an object named "Canvas" exists in the scene; Find returns null otherwise
            // and GetComponent then throws.
            canvas_tf = GameObject.Find("Canvas").GetComponent<RectTransform>();

            GameObject_UI_RT = GetComponentInNode<RectTransform>("GameObject_UI");
            Panel_Items = GameObject_UI_RT.transform.Find("Panel_Items");
        }
        /// <summary>
        /// 打开
        ///</summary>
        public override void Open(bool direct = false, params object[] args) {
            base.Open(direct, args);

            #region 随手画形状
            {
                // x, y, cell_width and cell_height are declared but not read in this block.
                float x = 700;
                float y = 700;
                int cell_width = 10;
                int cell_height = 10;


                // The shape of an earlier Open is destroyed, so one stands at a time.
                if (shape_go != null) {
                    Object.Destroy(shape_go);
                }
                var go = shape_go = new GameObject();
                go.transform.SetParent(Panel_Items);
                go.AddComponent<MeshFilter>();
                go.AddComponent<MeshRenderer>();

                var mesh = go.GetComponent<MeshFilter>().mesh;
                mesh.Clear();

                mesh.vertices = new[] {
                        new Vector3(0, 0, 0),
                        new Vector3(0, 3, 0),
                        new Vector3(3, 3, 0)
                    };
                mesh.uv = new Vector2[] {
                        new Vector2(0, 0),
                        new Vector2 (0, 1),
                        new Vector2(1, 1)
                    };
                // Indices 2,1,0 set the triangle's winding order, which decides which side faces
                // the camera.
                mesh.triangles = new int[] {
                        2,1,0
                    };
            }
            #endregion

            // The pieces of an earlier Open are destroyed, so each Open shows one set.
            foreach (var item in list_component) {
                if (!item.isDestroyed) {
                    item.DoDestroy();
                }
            }
            list_component.Clear();

            int count = 0;
            int config_id = 0;
            // The first pass counts the rows present among ids 1000101 to 1000110 so the second
            // pass can centre the pieces.
            for (int i = 0; i < 10; i++) {
                config_id = 1000101 + i;
                var rowData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<ColorfillSheetData>().GetRowData(config_id);
                if (rowData != null) {
                    count++;
                }
            }

            config_id = 0;
            for (int i = 0; i < 10; i++) {
                config_id = 1000101 + i;
                var rowData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<ColorfillSheetData>().GetRowData(config_id);
                if (rowData != null) {
                    ColorFillComponent component = new ColorFillComponent(Panel_Items, config_id);
                    // Pieces are spaced 100 apart in the order they are made and centred on count/2
                    // using integer division. For example, count 5 puts them at -200 through 200.
                    component.rectTf.localPosition = new Vector3((list_component.Count - (count / 2)) * 100, 0, 0);
                    list_component.Add(component);
                }
                else {
                    // A missing id is skipped; the pieces after it are still made, as counted above.
                    continue;
                }
            }
        }

        /// <summary>
        /// 关闭
        ///</summary>
        public override void Close(bool direct = false) {
            base.Close(direct);
        }

        public override void DoUpdate() {
            base.DoUpdate();
            foreach (var item in list_component) {
                item.DoUpdate();
            }
        }

        public override void DoClean() {
            base.DoClean();
        }

        public override void DoDestroy() {
            base.DoDestroy();
            // Components are destroyed here and at the next Open; DoClean leaves list_component
            // untouched.
            foreach (var item in list_component) {
                if (!item.isDestroyed) {
                    item.DoDestroy();
                }
            }
        }
    }
}
