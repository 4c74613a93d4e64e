/*
 * Drives a rising bubble on a UI canvas. A coroutine drops the bubble to a random spot below the
 * view, tweens it upward over 6 to 10 seconds, and restarts itself from the tween's completion
 * callback, so the cycle repeats. On each restart, bubbles tagged "fodder" pick the nearest
 * transform from Run.allFist as their fish, and Update pulls that fish toward the bubble every
 * frame. CreateQues hands control to the QuizzesPanel singleton.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BubbleMove : MonoBehaviour
{
    public bool isFloow = false;
    public Transform fish;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(ReSetPosition(1));
    }


    IEnumerator ReSetPosition(float time)
    {
        yield return new WaitForSeconds(time);

        // Integer Random.Range excludes its upper bound, so x falls in -800..799, and y -713 sets
        // the start height for the climb.
        this.transform.GetComponent<RectTransform>().localPosition = new Vector3(Random.Range(-800, 800), -713, 0);
        Transform hasFodderFish = null;
        // Any fish closer than this starting distance can win, and each closer one found later
        // replaces the previous best.
        float nearestDistance = 100000;
        if (this.tag == "fodder")
        {
            foreach (var item in Run.allFist)
            {
                if (item != null && this.transform != null)
                {
                    if (Vector3.Distance(item.position, this.transform.position) < nearestDistance)
                    {
                        Debug.Log(item.name);
                        nearestDistance = Vector3.Distance(item.position, this.transform.position);
                        hasFodderFish = item;
                    }
                }
            }
            // With no fish found, fish keeps whatever value it already had.
            if (hasFodderFish != null)
            {
                this.GetComponent<BubbleMove>().fish = hasFodderFish;
            }
        }

        // The callback waits one second and then picks a new random start, so each climb is
        // followed by a short pause.
        this.GetComponent<RectTransform>().DOAnchorPosY(850, Random.Range(6f, 10f)).OnComplete(() =>
        {
            StartCoroutine(ReSetPosition(1f));
        });
    }
    public void Stop()
    {
        this.GetComponent<RectTransform>().DOAnchorPosY(this.transform.GetComponent<RectTransform>().localPosition.y, Random.Range(6f, 10f));
    }

    // Update is called once per frame
    void Update()
    {
        if (fish != null)
        {
            // The fish turns to face the bubble, and its local position then moves toward the
            // bubble's world position by at most 3.5 units per second.
            fish.LookAt(this.transform);
            fish.localPosition = Vector3.MoveTowards(fish.transform.localPosition, this.transform.position, Time.deltaTime * 3.5f);
        }
    }


    public void CreateQues()
    {
        QuizzesPanel._INSTANCE.CreateQuestion();
    }

}
