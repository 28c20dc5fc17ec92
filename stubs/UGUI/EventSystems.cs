// Stand-in for Unity's UI event system (UnityEngine.EventSystems): UIBehaviour, event data, handler interfaces, ExecuteEvents, EventSystem.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    /// <summary>
    /// Unlike Unity's BaseEventData, this one has no selectedObject, currentInputModule, used flag
    /// or Use(), and the event system it is given cannot be read back.
    /// </summary>
    public class BaseEventData
    {
        private readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        /// <summary>
        /// Only Left exists here, where Unity's InputButton also has Right and Middle.
        /// </summary>
        public enum InputButton { Left = 0 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public int pointerId { get; set; } = -1;
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public InputButton button { get; set; }
        public int clickCount { get; set; }
        public bool eligibleForClick { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerClick { get; set; }
        public override string ToString() => $"pointer {pointerId} {button} at {position}";
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, e) => h.OnPointerDown(ValidateEventData<PointerEventData>(e));
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, e) => h.OnPointerUp(ValidateEventData<PointerEventData>(e));
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, e) => h.OnPointerClick(ValidateEventData<PointerEventData>(e));
        public static EventFunction<ISelectHandler> selectHandler { get; } = (h, e) => h.OnSelect(e);
        public static EventFunction<IDeselectHandler> deselectHandler { get; } = (h, e) => h.OnDeselect(e);

        public static T ValidateEventData<T>(BaseEventData data) where T : class =>
            data as T ?? throw new ArgumentException($"Invalid type: {data?.GetType()} passed to event expecting {typeof(T)}");

        private static bool ShouldSend(Component c) => c is not Behaviour b || b.isActiveAndEnabled;

        // Calls the handler on every enabled component of target; like Unity, a handler's exception is logged, not thrown.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null) return false;
            bool any = false;
            foreach (var c in target.GetComponents<Component>())
            {
                // Components are filtered one by one here, whereas Unity sends nothing at all to a
                // GameObject that is inactive in the hierarchy, so a handler that is not a
                // Behaviour still gets the call on an inactive object in this stub.
                if (c is not T handler || !ShouldSend(c)) continue;
                any = true;
                try { functor(handler, eventData); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return any;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (var t = root != null ? root.transform : null; t != null; t = t.parent)
                if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
            return null;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
        {
            if (go == null) return false;
            foreach (var c in go.GetComponents<Component>()) if (c is T && ShouldSend(c)) return true;
            return false;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (var t = root != null ? root.transform : null; t != null; t = t.parent)
                if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
            return null;
        }
    }

    [DisallowMultipleComponent]
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        [NonSerialized] private GameObject m_CurrentSelected;

        public static EventSystem current
        {
            get { s_Systems.RemoveAll(s => s == null); return s_Systems.Count > 0 ? s_Systems[0] : null; }
            // Any non-null value is moved or added to the front here, whereas Unity logs an error
            // and changes nothing for an EventSystem that is not already enabled.
            set { if (value == null) return; s_Systems.Remove(value); s_Systems.Insert(0, value); }
        }

        public bool alreadySelecting { get; private set; }
        public GameObject currentSelectedGameObject => m_CurrentSelected;

        protected override void OnEnable() { base.OnEnable(); if (!s_Systems.Contains(this)) s_Systems.Add(this); }
        protected override void OnDisable() { s_Systems.Remove(this); base.OnDisable(); }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (alreadySelecting) { Debug.LogError("Attempting to select " + selected + " while already selecting an object."); return; }
            if (selected == m_CurrentSelected) return;
            alreadySelecting = true;
            try
            {
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            }
            finally { alreadySelecting = false; }
        }

        // The host says whether its pointer is over UI (EngineHost.PointerOverUI).
        public bool IsPointerOverGameObject() => EngineHost.PointerOverUI;
        /// <summary>
        /// pointerId is ignored and the answer is the host's flag, where Unity asks the current
        /// input module about that pointer.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) => EngineHost.PointerOverUI;
    }
}
