// Stand-in for UnityEngine.EventSystems: the event system with its touch input module, the physics raycaster and the
// pointer data. A finger lifted on the object it went down on clicks it: OnPointerClick goes to the nearest
// IPointerClickHandler on that object or above it. Objects are found by the rays of the PhysicsRaycaster cameras
// through the touch's screen point, against colliders on the camera's event layers; the nearest hit wins.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
        /// <summary>The pointer's screen position.</summary>
        public Vector2 position { get; set; }

        /// <summary>The camera of the pressed object's canvas (null for a screen-space overlay canvas).</summary>
        public Camera pressEventCamera { get; set; }
    }

    /// <summary>Sends the pointer events of the camera's rays to the objects with colliders that they hit.</summary>
    [RequireComponent(typeof(Camera))]
    public class PhysicsRaycaster : MonoBehaviour
    {
        public LayerMask eventMask = -1;
    }

    public class EventSystem : MonoBehaviour
    {
        readonly Dictionary<int, IPointerClickHandler> pressed = new Dictionary<int, IPointerClickHandler>();

        void Update()
        {
            foreach (Touch touch in Input.touches)
            {
                Camera camera;
                IPointerClickHandler handler = ClickHandlerAt(touch.position, out camera);
                if (touch.phase == TouchPhase.Began)
                {
                    pressed[touch.fingerId] = handler;
                }
                else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    IPointerClickHandler down;
                    if (pressed.TryGetValue(touch.fingerId, out down) && touch.phase == TouchPhase.Ended && handler != null && handler == down)
                    {
                        handler.OnPointerClick(new PointerEventData { position = touch.position, pressEventCamera = camera });
                    }
                    pressed.Remove(touch.fingerId);
                }
            }
        }

        static IPointerClickHandler ClickHandlerAt(Vector2 screenPoint, out Camera camera)
        {
            camera = null;
            float nearest = float.PositiveInfinity;
            Collider hit = null;
            foreach (PhysicsRaycaster raycaster in FindObjectsOfType<PhysicsRaycaster>())
            {
                Camera eventCamera = raycaster.GetComponent<Camera>();
                if (!raycaster.enabled || !eventCamera.enabled) continue;
                RaycastHit[] hits = Physics.RaycastAll(eventCamera.ScreenPointToRay(screenPoint), eventCamera.farClipPlane, eventCamera.cullingMask & raycaster.eventMask);
                if (hits.Length > 0 && hits[0].distance < nearest)
                {
                    nearest = hits[0].distance;
                    hit = hits[0].collider;
                    camera = eventCamera;
                }
            }
            return hit != null ? hit.GetComponentInParent<IPointerClickHandler>() : null;
        }
    }
}
