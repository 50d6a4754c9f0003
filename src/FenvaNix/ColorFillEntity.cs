/*
 * Builds a flat mesh for one colour-fill panel item from sheet data. The constructor stores the
 * row id and loads the item prefab. Once the prefab is present, InitGameObject turns the row's
 * coordinate pairs into vertices and copies a run of triangle indices. It then adds a child object
 * that carries a MeshFilter and a MeshRenderer. DoUpdate writes both arrays into that mesh on
 * every update.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FenvaNix
{
    public class ColorFillEntity : WEntity 
    {
        /// <summary>
        /// Key of the ColorfillSheetData row; it is read only in InitGameObject, after the prefab
        /// has loaded.
        /// </summary>
        private int entity_id;

        Vector3[] vertices;
        int[] triangles;
        Mesh mesh;

        public ColorFillEntity(int _entity_id)
               : base(WEntry.instance.GetLogic<WEntityPool>(), false, null)
        {
            entity_id = _entity_id;
            LoadGameObject("bundle_resources/assets/wmodels/colorfill/cfpanel_item.prefab.bundle",false);
        }

        protected override void InitGameObject()
        {
            base.InitGameObject();
            if (loadGameobject != null)
            {
                ColorfillRowData node = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<ColorfillSheetData>(string.Empty).GetRowData(entity_id);
                List<BaseIntList> vertexList = node.jigsaw_coordinates;
                // Each coordinate entry gives x and y as integers, and z is always 0, so the shape
                // lies in the child object's local XY plane.
                vertices = new Vector3[vertexList.Count];
                int count = 0;
                foreach (BaseIntList vertex in vertexList)
                {
                    
                    float x = vertex.list[0];
                    float y = vertex.list[1];
                    vertices[count] = new Vector3(x,y,0);
                    count++;
                }
               
                // The index count follows from the vertex count. With 6 coordinates, triCount is
                // 3, so the first 9 entries of render_information are copied, and that row must
                // hold at least that many.
                int triCount = vertexList.Count - 3;
                triangles = new int[triCount * 3];
                for (int i = 0; i < triCount * 3; i++)
                {
                    triangles[i] = node.render_information[i];
                }
                // The mesh lives on a new child object, so it takes the loaded prefab's transform
                // but not its components.
                GameObject go = new GameObject();
                go.transform.SetParent(loadGameobject.transform);
                go.AddComponent<MeshFilter>();
                go.AddComponent<MeshRenderer>();
                mesh = go.GetComponent<MeshFilter>().mesh;
                mesh.Clear();
                
            }
        }

        public override void DoUpdate()
        {
            base.DoUpdate();
            if (loadGameobject != null)
            {
                // Clearing first keeps the old triangles from pointing at vertices that the new
                // array might not have when the vertices are assigned.
                mesh.Clear();
                mesh.vertices = vertices;
                mesh.triangles = triangles;
            }

        }
    }
}
