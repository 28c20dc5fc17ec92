// Stand-in for the UI input Unity's EventSystem/input module would deliver (partial UnityEngine.EngineHost): click, swipe, type, submit, pick a dropdown option.
using System;
using TMPro;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        // What EventSystem.IsPointerOverGameObject() answers.
        public static bool PointerOverUI;

        // Left press and release on go: deselects the current selection when go isn't it, then
        // IPointerDown (bubbling to parents), IPointerUp, IPointerClick, as Unity's input module does.
        // Button clicks and Toggle flips come from their own click handlers. False when nothing could take it.
        public static bool Click(GameObject go) => UIPointerPress(go, Vector2.zero, nameof(Click));

        // Press on go, move by (dx, dy) screen pixels, release there.
        public static bool Swipe(GameObject go, float dx, float dy) => UIPointerPress(go, new Vector2(dx, dy), nameof(Swipe));

        private static bool UIPointerPress(GameObject go, Vector2 move, string what)
        {
            if (go == null) throw new ArgumentNullException(nameof(go));
            if (!go.activeInHierarchy || !CanvasGroup.Allows(go, false))
            {
                Debug.LogWarning($"EngineHost.{what}: '{go.name}' can't be pointed at ({(go.activeInHierarchy ? "a CanvasGroup blocks raycasts" : "inactive")})");
                return false;
            }
            var es = EventSystem.current;
            Vector3 mouse = Input.mousePosition;
            var from = new Vector2(mouse.x, mouse.y);
            var e = new PointerEventData(es)
            {
                button = PointerEventData.InputButton.Left, position = from, pressPosition = from,
                eligibleForClick = true, clickCount = 1, pointerEnter = go,
            };
            if (es != null && ExecuteEvents.GetEventHandler<ISelectHandler>(go) != es.currentSelectedGameObject) es.SetSelectedGameObject(null, e);
            var pressed = ExecuteEvents.ExecuteHierarchy(go, e, ExecuteEvents.pointerDownHandler);
            var clickGo = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            e.pointerPress = pressed != null ? pressed : clickGo;
            e.pointerClick = clickGo;
            e.position = from + move;
            e.delta = move;
            ExecuteEvents.Execute(e.pointerPress, e, ExecuteEvents.pointerUpHandler);
            if (clickGo != null && ExecuteEvents.GetEventHandler<IPointerClickHandler>(go) == clickGo)
                ExecuteEvents.Execute(clickGo, e, ExecuteEvents.pointerClickHandler);
            return pressed != null || clickGo != null;
        }

        // Clicks the TMP_InputField on go, focuses it (onSelect) and sets its text (onValueChanged).
        public static bool Type(GameObject go, string text)
        {
            var f = UIComponent<TMP_InputField>(go, nameof(Type));
            if (!UIPointerPress(go, Vector2.zero, nameof(Type))) return false;
            if (!f.IsActive() || !f.IsInteractable() || f.readOnly)
            {
                Debug.LogWarning($"EngineHost.Type: input field '{go.name}' is disabled, not interactable or read-only");
                return false;
            }
            if (EventSystem.current == null && !f.isFocused) f.OnSelect(new BaseEventData(null));
            f.ActivateNow();
            f.text = text;
            return true;
        }

        // Clicks the TMP_Dropdown on go and picks option index (onValueChanged when it changes).
        public static bool SelectDropdown(GameObject go, int index)
        {
            var d = UIComponent<TMP_Dropdown>(go, nameof(SelectDropdown));
            if (index < 0 || index >= d.options.Count) throw new ArgumentOutOfRangeException(nameof(index), $"'{go.name}' has {d.options.Count} options");
            if (!UIPointerPress(go, Vector2.zero, nameof(SelectDropdown))) return false;
            if (!d.IsActive() || !d.IsInteractable()) { Debug.LogWarning($"EngineHost.SelectDropdown: '{go.name}' is disabled or not interactable"); return false; }
            d.value = index;
            return true;
        }

        private static T UIComponent<T>(GameObject go, string what) where T : Component
        {
            if (go == null) throw new ArgumentNullException(nameof(go));
            var c = go.GetComponent<T>();
            return c != null ? c : throw new ArgumentException($"EngineHost.{what}: '{go.name}' has no {typeof(T).Name}");
        }
    }
}
