// Stand-in for UnityEngine.EventSystems: the current EventSystem, pointer event data and the
// handler interfaces, and EventTrigger for a click on a scene object.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        public int pixelDragThreshold = 10;

        void OnEnable() { current = this; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position;
        public RaycastResult pointerCurrentRaycast;
    }

    public enum EventTriggerType { PointerClick }

    public class EventTrigger : MonoBehaviour, IPointerClickHandler
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [System.Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        public void OnPointerClick(PointerEventData eventData)
        {
            foreach (var entry in triggers)
                if (entry.eventID == EventTriggerType.PointerClick) entry.callback.Invoke(eventData);
        }
    }
}
