/*
 * Lets touch input manipulate the object once per frame in LateUpdate. Two or more fingers drag
 * its parent through LeanTouch, while one finger rotates the object and scales it uniformly.
 */
using UnityEngine;
using Lean;

public class MoveRocationScale : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {
    }
    void LateUpdate()
    {
        if (Input.touchCount > 1)
        {
            LeanTouch.MoveObject(this.gameObject.transform.parent.transform, LeanTouch.DragDelta, null);//移动
        }

        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            Vector2 touchdelta = touch.deltaPosition;
            this.gameObject.transform.Rotate(Vector3.down * touchdelta.x * 0.8f, Space.World);

            // Vertical drag sets the step: delta.y 20 gives -0.1, so each axis grows by 0.1. Any
            // step that would bring an axis to 0.3 or below is skipped.
            float scaleStep = -touchdelta.y / 200;
            Vector3 beforeScale = this.gameObject.transform.localScale;
            Vector3 targetScale = new Vector3(beforeScale.x - scaleStep, beforeScale.y - scaleStep, beforeScale.z - scaleStep);
            if (targetScale.x > 0.3f && targetScale.y > 0.3f && targetScale.z > 0.3f)
            {
                this.gameObject.transform.localScale = targetScale;
            }

        }
    }




}
