/*
 * Spawns bubble prefabs under foodParent. An endless coroutine adds one every three seconds while
 * foodParent has fewer than three children, and CreateFood adds a food bubble on demand with a
 * chosen sprite. Food bubbles are tagged "fodder" so BubbleMove steers a fish toward them, and
 * they also count toward the three-child limit. Awake registers the instance in _INSTANCE, which
 * QuizzesPanel uses.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InstancesBubble : MonoBehaviour
{
    public GameObject bubbles;
    public GameObject foodParent;
    public Sprite[] Food;
    public Transform fish;
    bool istrue = false;
    GameObject bubble;
    public static InstancesBubble _INSTANCE;
    static InstancesBubble _Instances { get { return _INSTANCE; } }
    private void Awake()
    {
        _INSTANCE = this;
    }

    private void Start()
    {
        StartCoroutine(InstancesBubbles());

    }

    IEnumerator InstancesBubbles()
    {
        while (true)
        {
            // Checked every three seconds, so a depleted set refills at most one bubble per tick.
            if (foodParent.transform.childCount < 3)
            {
                AudioSource bubbleEffect = GameObject.Find("bubbleEffect").GetComponent<AudioSource>();
                bubbleEffect.Play();
                bubble = GameObject.Instantiate(bubbles);
                bubble.transform.SetParent(foodParent.transform);
                // SetParent keeps world scale by default, so the scale is reset to match the
                // canvas.
                bubble.transform.localScale = Vector3.one;
            }
            yield return new WaitForSeconds(3);
        }

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void CreateFood(int sp_index)
    {
        AudioSource bubbleEffect = GameObject.Find("bubbleEffect").GetComponent<AudioSource>();
        bubbleEffect.Play();

        bubble = GameObject.Instantiate(bubbles);
        bubble.transform.SetParent(foodParent.transform);
        bubble.transform.localScale = Vector3.one;

        // sp_index must be a valid index into Food; QuizzesPanel passes a value from 0 to 4.
        bubble.GetComponent<Image>().sprite = Food[sp_index];
        bubble.transform.localScale = Vector3.one;
        bubble.GetComponent<Button>().enabled = false;
        bubble.transform.tag = "fodder";
        bubble.layer = LayerMask.NameToLayer("UI");
        int uiLayer = LayerMask.NameToLayer("UI");
        Physics.IgnoreLayerCollision(uiLayer, uiLayer);
        bubble.GetComponent<BoxCollider>().enabled = true;
    }
}
