// Stand-in for UnityEngine.EventSystems.PointerEventData and IPointerClickHandler: there is no event system; the host or a test calls the handler with the data it sets.
using System;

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
}
