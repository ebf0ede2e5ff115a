// Stand-in for Vuforia's image tracking, not the real package: the host says when the camera finds
// or loses the printed picture, and every registered handler hears the change.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NO_POSE, DETECTED, TRACKED, EXTENDED_TRACKED }

        readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
        public Status CurrentStatus { get; private set; } = Status.NO_POSE;
        public string TrackableName => name;

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) => handlers.Add(handler);

        /// <summary>The camera's tracking changed, as the host says.</summary>
        public void SetStatus(Status status)
        {
            Status previous = CurrentStatus;
            CurrentStatus = status;
            foreach (ITrackableEventHandler h in handlers.ToArray()) h.OnTrackableStateChanged(previous, status);
        }
    }
}
