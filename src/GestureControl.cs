/*
 * Scales this object with a two-finger pinch, clamped between 0.5 and 2.2. One-finger horizontal
 * drags turn its first child about the world up axis.
 */
using UnityEngine;
/// <summary>
/// 实现多点触摸
/// </summary>
public class GestureControl : MonoBehaviour
{
    private Touch oldTouch1;
    private Touch oldTouch2;

    float s = 1;
    // Use this for initialization
    void Start()
    {

    }
    // Update is called once per frame
    protected void Update()
    {

        //2个点时判断是缩放判定
        if (Input.touchCount == 2)
        {
            Touch newTouch1 = Input.GetTouch(0);
            Touch newTouch2 = Input.GetTouch(1);
            // When the second finger lands, only the baseline positions are stored, so the scale
            // does not jump on the first pinch frame.
            if (newTouch2.phase == TouchPhase.Began)
            {
                oldTouch2 = newTouch2;
                oldTouch1 = newTouch1;
                return;
            }
            float oldDistance = Vector2.Distance(oldTouch1.position, oldTouch2.position);
            float newDistance = Vector2.Distance(newTouch1.position, newTouch2.position);
            // Each 200 pixels of change in finger spread adds 1 to every axis, so fingers moving
            // 100 pixels further apart add 0.5.
            float offset = (newDistance - oldDistance) / 200;

            Vector3 sc = transform.localScale;
            Vector3 newScale = new Vector3(sc.x + offset, sc.y + offset, sc.z + offset);
            transform.localScale = newScale;
            //限制缩放范围
            if (newScale.x < 0.5f)
            {
                // Only x is tested, and either clamp resets all three axes to a uniform scale.
                transform.localScale = Vector3.one * 0.5f;
            }

            if (newScale.x > 2.2f)
            {
                transform.localScale = Vector3.one * 2.2f;
            }
            oldTouch1 = newTouch1;
            oldTouch2 = newTouch2;
        }
        //1个点是判断为移动模型 左右移转
        if (Input.touchCount == 1)
        {
            Touch newTouch1 = Input.GetTouch(0);
            Vector2 p = newTouch1.deltaPosition;
            transform.GetChild(0).Rotate(Vector3.up * -p.x * 1f, Space.World);
        }
    }
}
