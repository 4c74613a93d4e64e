/*
 * On each left click, casts a ray from the main camera. If it hits an object tagged "fish", the
 * fish turns, a particle effect plays at the hit point and the click sound plays.
 */
using UnityEngine;

/// <summary>
/// 鱼类的点击效果脚本
/// </summary>
public class FishClick : MonoBehaviour
{
    private RaycastHit hit;
    private float timer;
    /// <summary>
    /// 特效粒子系统
    /// </summary>
    public GameObject particle;
    private int hitcount;

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        ClickThing();
    }

    /// <summary>
    /// 互动方法
    /// </summary>
    private void ClickThing()
    {
        // The nested checks run in order: click, then ray hit, then tag, so a miss does nothing.
        if (Input.GetMouseButtonDown(0))
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
                if (hit.transform.tag == "fish")
                {
                    hit.transform.GetComponentInChildren<Animator>().CrossFade("Turn", 0.1f);
                    // The world hit point is set as a local position, so it only lines up if the
                    // particle's parent keeps world coordinates.
                    particle.transform.localPosition = hit.point;
                    particle.GetComponent<ParticleSystem>().Play();
                    GameObject.Find("sound/fishclick").GetComponent<AudioSource>().Play();
                }
    }

   
    /// <summary>
    /// 减速
    /// </summary>
    public void ChangeSpeed()
    {
        // Acts on the transform from the most recent raycast stored in hit, not on a target passed
        // in.
        hit.transform.GetComponent<FloclContrl>().Speed = 1;
    }
}
