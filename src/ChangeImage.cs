/*
 * Pages through panels with horizontal swipes. The current panel slides off screen and the next
 * one slides to the centre, while the dot images switch between an active sprite (sp[0]) and an
 * inactive sprite (sp[1]). i holds the shown page, so image and cercle need the same length.
 */
using Lean;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening; //引入库

public class ChangeImage : MonoBehaviour
{
    public GameObject[] image;
    public Image[] cercle;
    public Sprite[] sp;
    int i;
    private void Awake()
    {
        i = 0;
    }

    protected virtual void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps exactly one handler attached while
        // the object is enabled.
        LeanTouch.OnFingerSwipe += OnFingerSwipe;
    }

    protected virtual void OnDisable()
    {
        LeanTouch.OnFingerSwipe -= OnFingerSwipe;
    }

    //滑动图片
    public void OnFingerSwipe(LeanFinger finger)
    {
        var distance = finger.SwipeDelta;

        // A swipe counts as left only when horizontal motion dominates: delta (-300, 50) pages
        // forward, while (-100, 200) matches neither branch and does nothing.
        if (distance.x < -Mathf.Abs(distance.y))
        {

            if (i < image.Length - 1)
            {
                //一号向左移动
                image[i].GetComponent<RectTransform>().DOAnchorPosX(-2000, 0.2f);
                i++;
                //二号向左移动
                image[i].GetComponent<RectTransform>().DOAnchorPosX(0, 0.2f);

                cercle[i].sprite = sp[0];
                cercle[i - 1].sprite = sp[1];
            }

        }

        if (distance.x > Mathf.Abs(distance.y))
        {
            if (i > 0)
            {
                image[i].GetComponent<RectTransform>().DOAnchorPosX(2000, 0.2f);
                cercle[i].sprite = sp[1];
                i--;
                image[i].GetComponent<RectTransform>().DOAnchorPosX(0, 0.2f);
                cercle[i].sprite = sp[0];
            }

        }
    }



}
