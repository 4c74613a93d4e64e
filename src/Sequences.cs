/*
 * After a one-second delay, builds a DOTween sequence on the cube and ping-pongs it forever. The
 * cube moves 6 units along X, turns to 45° and back, and turns yellow during the second half.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Sequences : MonoBehaviour
{
    public Transform cube;
    public float duration = 4;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(1); // Just to give an initial delay

        Sequence s = DOTween.Sequence();
        s.Append(cube.DOMoveX(6, duration).SetRelative().SetEase(Ease.InOutQuad));
        // With duration 4 the turn runs 2 seconds out and 2 back, filling 0–4 beside the move; the
        // color tween fills 2–4.
        s.Insert(0, cube.DORotate(new Vector3(0, 45, 0), duration / 2f).SetEase(Ease.InQuad).SetLoops(2, LoopType.Yoyo));
        s.Insert(duration / 2, cube.GetComponent<Renderer>().material.DOColor(Color.yellow, duration / 2));
        s.SetLoops(-1, LoopType.Yoyo);
    }
}
