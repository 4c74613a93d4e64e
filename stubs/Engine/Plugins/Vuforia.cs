// Stand-in for Vuforia's camera and tracker API: keeps their state; the player's track/lose
// commands drive trackables.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    /// <summary>The AR camera. Init/Start/Stop/Deinit only keep the state a real camera would have.</summary>
    public class CameraDevice
    {
        public enum CameraDirection { CAMERA_DEFAULT, CAMERA_BACK, CAMERA_FRONT }

        static readonly CameraDevice instance = new CameraDevice();
        public static CameraDevice Instance { get { return instance; } }

        /// <summary>The direction of the last Init.</summary>
        public CameraDirection Direction { get; private set; }
        public bool IsInitialized { get; private set; }
        public bool IsStarted { get; private set; }

        /// <summary>Fails while the camera runs; otherwise (re)opens it facing dir.</summary>
        public bool Init(CameraDirection dir)
        {
            if (IsStarted) return false;
            Direction = dir;
            IsInitialized = true;
            return true;
        }

        public bool Deinit()
        {
            if (!IsInitialized) return false;
            IsStarted = false;
            IsInitialized = false;
            return true;
        }

        public bool Start()
        {
            if (!IsInitialized) return false;
            IsStarted = true;
            return true;
        }

        public bool Stop()
        {
            if (!IsStarted) return false;
            IsStarted = false;
            return true;
        }

        /// <summary>A fresh start (EngineRuntime.Reset): closed, default direction.</summary>
        internal static void ResetState() { instance.IsStarted = instance.IsInitialized = false; instance.Direction = CameraDirection.CAMERA_DEFAULT; }
    }

    public abstract class Tracker
    {
        /// <summary>A tracker starts active, as Vuforia starts it with the scene.</summary>
        public bool IsActive { get; private set; }
        protected Tracker() { IsActive = true; }
        public bool Start() { IsActive = true; return true; }
        public void Stop() { IsActive = false; }
    }

    public class ObjectTracker : Tracker { }

    public class TrackerManager
    {
        static readonly TrackerManager instance = new TrackerManager();
        public static TrackerManager Instance { get { return instance; } }

        readonly ObjectTracker objectTracker = new ObjectTracker();

        /// <summary>The one ObjectTracker; null for any other tracker type.</summary>
        public T GetTracker<T>() where T : Tracker
        {
            return objectTracker as T;
        }

        /// <summary>A fresh start (EngineRuntime.Reset): the tracker active again.</summary>
        internal static void ResetState() { instance.objectTracker.Start(); }
    }

    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    /// <summary>A target the camera may see. Its status comes from OnTrackerUpdate (the player's track/lose).</summary>
    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NO_POSE, LIMITED, DETECTED, TRACKED, EXTENDED_TRACKED }

        [SerializeField] protected string mTrackableName;
        readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

        public Status CurrentStatus { get; private set; }

        /// <summary>The inspector's name, else the object's name.</summary>
        public string TrackableName
        {
            get { return string.IsNullOrEmpty(mTrackableName) ? gameObject.name : mTrackableName; }
        }

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
        {
            if (handler != null && !handlers.Contains(handler)) handlers.Add(handler);
        }

        public bool UnregisterTrackableEventHandler(ITrackableEventHandler handler)
        {
            return handlers.Remove(handler);
        }

        /// <summary>
        /// Records the new status and tells every handler when it changed. A stopped ObjectTracker
        /// reports nothing, so only NO_POSE (losing the target) applies then.
        /// </summary>
        public void OnTrackerUpdate(Status newStatus)
        {
            ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
            if (newStatus != Status.NO_POSE && !tracker.IsActive) return;
            if (newStatus == CurrentStatus) return;
            Status previous = CurrentStatus;
            CurrentStatus = newStatus;
            foreach (ITrackableEventHandler h in handlers.ToArray())
                h.OnTrackableStateChanged(previous, newStatus);
        }
    }
}
