/*
 * Sets isRendering to whether any camera prepared to render this object since the previous Update.
 */
using UnityEngine;

public class is_render : MonoBehaviour {

    public bool isRendering = false;
    private float lastTime = 0;
    private float curtTime = 0;

    // Update is called once per frame
    void Update () {
        isRendering = (curtTime == lastTime) ? false : true;
        lastTime = curtTime;
    }

    void OnWillRenderObject()
    {
        curtTime = Time.time;
    }
}
