using DG.Tweening;
using UnityEngine;

/// <summary>
/// Follows a target if its position changes (after the first frame)
/// by re-adjusting the tween's endValue
/// </summary>
public class Follow : MonoBehaviour {

    public Transform target;

    Vector3 targetLastPos;
    Tweener tween;

    void Start()
    {
        // Target tween (for tweeners we need to set autoKill to false to keep the tween alive)
        tween = transform.DOMove(target.position, 2).SetAutoKill(false);
        targetLastPos = target.position;
    }

    void Update()
    {
        // Only adjust the tween's endValue if the target has moved
        if (targetLastPos == target.position) return;

        // Snapping the start to the current position makes each retarget take the full 2 seconds
        // from wherever the object is.
        tween.ChangeEndValue(target.position, true).Restart();
        targetLastPos = target.position;
    }
}
