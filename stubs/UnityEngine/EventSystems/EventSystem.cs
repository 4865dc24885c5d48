// Stand-in for UnityEngine.EventSystems (Unity is not available here): the current EventSystem, pointer data and handler interfaces.
using System;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem _current;
        private static bool _pointerOverUI;

        // The most recently enabled EventSystem in the scene (null if there is none, as in Unity).
        public static EventSystem current
        {
            get => _current ? _current : null;
            set => _current = value;
        }

        static EventSystem()
        {
            Engine.LateUpdated += () => _pointerOverUI = false;
        }

        /// <summary>Host side: the pointers of the next frame are over UI (a tap on a widget). Cleared after that frame, like Input.</summary>
        public static bool PointerOverUI
        {
            get => _pointerOverUI;
            set => _pointerOverUI = value;
        }

        /// <summary>Host side: a click on the object (tap on a widget): OnPointerClick of the nearest IPointerClickHandler
        /// on it or its parents, as Unity's event system sends it (not through a CanvasGroup that lets rays through).
        /// Returns whether a handler took it.</summary>
        public static bool Click(GameObject target)
        {
            if (!target || !target.activeInHierarchy || !CanvasGroup.BlocksRaycasts(target)) return false;
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                IPointerClickHandler[] handlers = Array.FindAll(t.gameObject.GetComponents<IPointerClickHandler>(),
                    h => !(h is Behaviour b) || b.isActiveAndEnabled);
                if (handlers.Length == 0) continue;
                var data = new PointerEventData(current) { pointerPress = t.gameObject };
                foreach (IPointerClickHandler h in handlers) h.OnPointerClick(data);
                return true;
            }
            return false;
        }

        private void OnEnable() => _current = this;

        private void OnDisable()
        {
            if (_current == this) _current = null;
        }

        public bool IsPointerOverGameObject() => _pointerOverUI;

        public bool IsPointerOverGameObject(int pointerId) => _pointerOverUI;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public GameObject pointerPress { get; set; }
    }

    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}
