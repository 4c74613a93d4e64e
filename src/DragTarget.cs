/*
 * Lets the user drag this object with the mouse. The object stays at its current depth from the
 * camera, and the point where it was grabbed stays under the cursor.
 */
using UnityEngine;

public class DragTarget : MonoBehaviour
{
    Transform t;
    Camera mainCam;
    Vector3 offset;

    void Start()
    {
        t = transform;
        mainCam = Camera.main;
    }

    void OnMouseDown()
    {
        Vector2 mPos = Input.mousePosition;
        // The screen-space z of the object is its distance from the camera, so the converted mouse
        // point lies at the object's depth.
        float camDist = mainCam.WorldToScreenPoint(t.position).z;
        Vector3 worldPos = mainCam.ScreenToWorldPoint(new Vector3(mPos.x, mPos.y, camDist));
        // Stored so OnMouseDrag keeps the grab point under the cursor instead of snapping the
        // pivot to it.
        offset = t.position - worldPos; // Object-to-worldPos difference
    }

    void OnMouseDrag()
    {
        Vector2 mPos = Input.mousePosition;
        float camDist = mainCam.WorldToScreenPoint(t.position).z;
        Vector3 newPos = mainCam.ScreenToWorldPoint(new Vector3(mPos.x, mPos.y, camDist));
        t.position = newPos + offset; // Keeps a constant distance between the dragged point and the transform
    }
}
