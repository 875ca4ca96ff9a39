// Stand-in of the TouchScript plug-in: gestures read the engine's mouse input each frame.
using UnityEngine;

namespace TouchScript { internal static class Namespace { } }
namespace TouchScript.Behaviors { internal static class Namespace { } }
namespace TouchScript.Hit { internal static class Namespace { } }

namespace TouchScript.InputSources
{
    /// <summary>An input device source; here only switched on or off.</summary>
    public class InputSource : MonoBehaviour { }
}

namespace TouchScript.Gestures
{
    public abstract class Gesture : MonoBehaviour
    {
        /// <summary>Pixels a pointer may move before a press counts as a drag.</summary>
        protected const float MoveThreshold = 5f;

        /// <summary>
        /// Whether a pointer at the screen point is on this object: the camera ray's nearest hit
        /// is a collider of this object or of its children. An object without colliders takes
        /// the pointer anywhere.
        /// </summary>
        protected bool IsOnObject(Vector3 screenPos)
        {
            if (GetComponentInChildren<Collider>() == null)
                return true;
            var cam = Camera.main;
            RaycastHit hit;
            if (cam == null || !Physics.Raycast(cam.ScreenPointToRay(screenPos), out hit))
                return false;
            var t = hit.collider.transform;
            return t == transform || t.IsChildOf(transform);
        }
    }
}
