/*
 * A UI Image that accepts raycasts only inside a PolygonCollider2D on the same GameObject. It
 * casts a 2D physics ray from the world point under the mouse along the camera's forward
 * direction, and it counts a hit only when that polygon is the collider hit. The collider is
 * looked up on first use and cached.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImagePlus : Image {

    private PolygonCollider2D _polygon;
    private PolygonCollider2D polygonCollider2D {
        get {
            if (_polygon == null)
                _polygon = GetComponent<PolygonCollider2D>();
            return _polygon;
        }
    }


    public override bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) {
        bool isRaycastLocationValid = false;


        Vector3 camPosition = eventCamera.transform.position;
        // The camera's position, with its z replaced by this object's z, supplies the depth used
        // when converting the mouse position to world space.
        camPosition.z = this.transform.position.z;

        // Reads Input.mousePosition and ignores the screenPoint argument. Only a hit on this
        // object's own polygon counts.
        var holdingPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, camPosition.z);
        Vector3 worldPos = eventCamera.ScreenToWorldPoint(holdingPos);
        Vector3 cameraDir = eventCamera.transform.forward;
        RaycastHit2D _ray = Physics2D.Raycast(worldPos, cameraDir);

        if (_ray && _ray.collider == polygonCollider2D) {
            isRaycastLocationValid = true;
            Debug.Log("ImagePlus:IsRaycastLocationValid() ---true ");
        }
        else {
            Debug.Log("ImagePlus:IsRaycastLocationValid() ---false");
        }

        return isRaycastLocationValid;
    }
}
