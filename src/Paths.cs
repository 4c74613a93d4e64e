/*
 * Moves the target forever along a closed Catmull-Rom path through five waypoints, 4 seconds per
 * lap, at constant speed, facing along the path.
 */
using DG.Tweening;
using UnityEngine;

public class Paths : MonoBehaviour
{
    public Transform target;
    public PathType pathType = PathType.CatmullRom;
    public Vector3[] waypoints = new Vector3[] {
            new Vector3(4, 2, 6),
            new Vector3(8, 6, 14),
            new Vector3(4, 6, 14),
            new Vector3(0, 6, 6),
            new Vector3(-3, 0, 0)
    };

    void Start()
    {
        // SetOptions(true) closes the path back to the first point, and SetLookAt(0.001f) aims at
        // a point just ahead on the path; -1 loops forever.
        target.DOPath(waypoints, 4f, pathType)
            .SetOptions(true).SetLookAt(0.001f).SetEase(Ease.Linear)
            .SetLoops(-1);
    }
}
