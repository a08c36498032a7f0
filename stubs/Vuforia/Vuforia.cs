// Stand-in for Vuforia, the AR tracker: image targets, the tracking status the host reports, and the
// state manager that binds target behaviours to trackables.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// Any name gets a Trackable here, made on first use and shared by later behaviours with the
    /// same name; the real Vuforia tracker binds behaviours only to targets in its loaded datasets.
    /// </summary>
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class Trackable { }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NO_POSE, DETECTED, TRACKED, EXTENDED_TRACKED }
        public string TrackableName;
        public Trackable Trackable { get; internal set; }
        Status m_status;
        List<ITrackableEventHandler> m_handlers = new List<ITrackableEventHandler>();

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) => m_handlers.Add(handler);

        // The host's call: the tracker now sees this target in the given status.
        public void ChangeStatus(Status status)
        {
            Status previous = m_status;
            m_status = status;
            foreach (ITrackableEventHandler handler in m_handlers.ToArray()) handler.OnTrackableStateChanged(previous, status);
        }
    }

    public class ImageTargetBehaviour : TrackableBehaviour
    {
        // The printed size, as the target database gives it.
        public Vector2 size;
        public Vector2 GetSize() => size;
    }

    public class TrackerManager
    {
        public static TrackerManager Instance { get; } = new TrackerManager();
        StateManager m_stateManager = new StateManager();
        public StateManager GetStateManager() => m_stateManager;
    }

    public class StateManager
    {
        Dictionary<string, Trackable> m_trackables = new Dictionary<string, Trackable>();

        public IEnumerable<TrackableBehaviour> GetTrackableBehaviours() => GameObject.s_scene.SelectMany(g => g.m_components).OfType<TrackableBehaviour>().ToList();

        public bool DestroyTrackableBehavioursForTrackable(Trackable trackable, bool destroyGameObject)
        {
            List<TrackableBehaviour> bound = GetTrackableBehaviours().Where(b => trackable != null && b.Trackable == trackable).ToList();
            foreach (TrackableBehaviour b in bound) Object.Destroy(destroyGameObject ? b.gameObject : b);
            return bound.Count > 0;
        }

        public void ReassociateTrackables()
        {
            foreach (TrackableBehaviour b in GetTrackableBehaviours().Where(b => b.Trackable == null))
            {
                if (!m_trackables.TryGetValue(b.TrackableName, out Trackable trackable)) m_trackables[b.TrackableName] = trackable = new Trackable();
                b.Trackable = trackable;
            }
        }
    }
}
