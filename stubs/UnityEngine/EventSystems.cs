// Stand-in for the Unity API (UnityEngine.EventSystems), not the real engine.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    // current is always an instance; the pointer is over UI only when pointerOverGameObject is set.
    public class EventSystem : Behaviour
    {
        static EventSystem currentSystem;

        public static EventSystem current
        {
            get => currentSystem ?? (currentSystem = new EventSystem());
            set => currentSystem = value;
        }

        public bool pointerOverGameObject;

        public bool IsPointerOverGameObject() => pointerOverGameObject;

        /// <summary>
        /// The pointerId is ignored here, while Unity asks its input module about the pointer with
        /// that ID.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) => pointerOverGameObject;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 scrollDelta;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public bool IsScrolling() => scrollDelta.sqrMagnitude > 0;
    }
}
