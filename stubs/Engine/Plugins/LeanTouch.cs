// Stand-in for the Lean Touch plug-in (LeanTouch, LeanFinger): a scene component that reads
// Input.touches each frame, reports swipes and the frame's drag, and moves objects by screen deltas.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean
{
    /// <summary>One finger on the screen, from touch down to release.</summary>
    public class LeanFinger
    {
        public int Index;
        public float Age;
        public Vector2 StartScreenPosition;
        public Vector2 ScreenPosition;

        // (age, position) of each frame the finger was seen, for the swipe's time window.
        internal readonly List<KeyValuePair<float, Vector2>> Snapshots = new List<KeyValuePair<float, Vector2>>();

        /// <summary>The total movement from where the finger went down.</summary>
        public Vector2 SwipeDelta { get { return ScreenPosition - StartScreenPosition; } }
    }

    public class LeanTouch : MonoBehaviour
    {
        /// <summary>Pixels a finger must move within SwipeTime before its release to count as a swipe.</summary>
        public float SwipeThreshold = 50f;
        /// <summary>Seconds.</summary>
        public float SwipeTime = 0.5f;

        /// <summary>Raised when a finger is released after a quick move.</summary>
        public static event Action<LeanFinger> OnFingerSwipe;

        /// <summary>The average movement this frame of the fingers down.</summary>
        public static Vector2 DragDelta { get; private set; }

        static readonly List<LeanTouch> instances = new List<LeanTouch>();
        readonly Dictionary<int, LeanFinger> fingers = new Dictionary<int, LeanFinger>();

        void OnEnable() { if (!instances.Contains(this)) instances.Add(this); }

        void OnDisable()
        {
            instances.Remove(this);
            fingers.Clear();
            if (instances.Count == 0) DragDelta = Vector2.zero;
        }

        void Update()
        {
            if (instances.Count > 0 && instances[0] != this) return;   // the first one does the work
            DragDelta = Vector2.zero;

            float dt = Time.unscaledDeltaTime;
            Vector2 dragSum = Vector2.zero;
            int dragCount = 0;
            HashSet<int> seen = new HashSet<int>();
            List<LeanFinger> released = new List<LeanFinger>();

            foreach (Touch t in Input.touches)
            {
                seen.Add(t.fingerId);
                LeanFinger f;
                if (!fingers.TryGetValue(t.fingerId, out f))
                {
                    f = new LeanFinger { Index = t.fingerId };
                    f.StartScreenPosition = t.phase == TouchPhase.Began ? t.position : t.position - t.deltaPosition;
                    f.Snapshots.Add(new KeyValuePair<float, Vector2>(0f, f.StartScreenPosition));
                    fingers[t.fingerId] = f;
                }
                else
                {
                    f.Age += dt;
                }
                f.ScreenPosition = t.position;
                f.Snapshots.Add(new KeyValuePair<float, Vector2>(f.Age, t.position));
                f.Snapshots.RemoveAll(s => s.Key < f.Age - SwipeTime);

                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                {
                    released.Add(f);
                }
                else
                {
                    dragSum += t.deltaPosition;
                    dragCount++;
                }
            }
            foreach (LeanFinger f in fingers.Values)
                if (!seen.Contains(f.Index)) released.Add(f);   // gone without an Ended phase

            if (dragCount > 0) DragDelta = dragSum / dragCount;

            foreach (LeanFinger f in released)
            {
                fingers.Remove(f.Index);
                if (IsSwipe(f))
                {
                    Action<LeanFinger> handler = OnFingerSwipe;
                    if (handler != null) handler(f);
                }
            }
        }

        bool IsSwipe(LeanFinger f)
        {
            // Where the finger was SwipeTime ago (its earliest snapshot within the window).
            Vector2 from = f.ScreenPosition;
            foreach (KeyValuePair<float, Vector2> s in f.Snapshots)
            {
                if (s.Key >= f.Age - SwipeTime) { from = s.Value; break; }
            }
            return (f.ScreenPosition - from).magnitude > SwipeThreshold;
        }

        /// <summary>
        /// Moves the transform so that it follows the screen delta: through the camera (Camera.main
        /// when none is given), else by the delta in world units.
        /// </summary>
        public static void MoveObject(Transform transform, Vector2 deltaScreen, Camera camera = null)
        {
            if (transform == null) return;
            if (camera == null) camera = Camera.main;
            if (camera != null)
            {
                Vector3 screen = camera.WorldToScreenPoint(transform.position);
                screen += (Vector3)deltaScreen;
                transform.position = camera.ScreenToWorldPoint(screen);
            }
            else
            {
                transform.position += (Vector3)deltaScreen;
            }
        }
    }
}
