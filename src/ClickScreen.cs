/*
 * On a left mouse press, casts a ray up to 1000 units from the fish tank camera through the
 * pointer, then moves the InWaves particle system to the hit point and plays it; a hit on an
 * object tagged fish also turns the fish and broadcasts the fishclick voice.
 */
using UnityEngine;

public class ClickScreen : MonoBehaviour
{
    private Ray ray;
    private RaycastHit hit;

    private GameObject particle;
    private Camera fishTankCamera;
    // Start is called before the first frame update
    void Start()
    {
        particle = GameObject.Find("InWaves");
        fishTankCamera = GameObject.Find("FishTankCamera").GetComponent<Camera>();
    }
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            ray = fishTankCamera.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, 1000f)) {
                particle.transform.localPosition = hit.point;
                particle.GetComponent<ParticleSystem>().Play();
                string hittag = hit.transform.tag;
                if (hittag == "fish") {
                    // The Animator may sit on the hit object or on any of its children; Turn is
                    // blended in over 0.1 seconds.
                    hit.transform.GetComponentInChildren<Animator>().CrossFade("Turn", 0.1f);
                    EventCenter.Broadcast<string>(JoinEventType.PlayOtherVoice, "fishclick");
                    Debug.LogError("点击到鱼儿");
                }
            }
        }
    }
}
