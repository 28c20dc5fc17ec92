/*
 * Clickable item view with a None, Normal, Selected or Disabled state, an overlay shown only while
 * selected, and events for clicks, state changes and a hook that may rewrite a requested state.
 * Each re-initialization resets the state to Normal and clears every subscriber, then runs the
 * caller's default-values callback, which is where new subscriptions belong.
 */
using ValteLor;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ValteLor
{
    public abstract class ItemViewSelectable<T> : ItemView<T>, IPointerClickHandler
    {
        protected abstract Sprite Icon { get; }
        protected abstract string ItemName { get; }
        public enum State { None, Normal, Selected, Disabled }

        public event Func<ItemViewSelectable<T>, State, State> OnEvaluateStateSetEvent; 
        public event Action<ItemViewSelectable<T>, State> OnStateUpdatedEvent;
        public event Action<ItemViewSelectable<T>> OnClickEvent;
        
        [SerializeField] protected GameObject selectedOverlay;
        
        public State CurrentState { get; set; }
        
        protected override void SetupDefaultValues()
        {
            // Runs before the handlers are cleared, so the previous item's state hook and listener
            // still see this reset.
            SetState(State.Normal);

            OnEvaluateStateSetEvent = null;
            OnStateUpdatedEvent = null;
            OnClickEvent = null;
            
            base.SetupDefaultValues();
        }
        
        public virtual void OnPointerClick(PointerEventData eventData) => OnClick();

        public virtual void OnClick()
        {
            if (CurrentState == State.Disabled)
                return;
            
            SetState(State.Selected);
            OnClickEvent?.Invoke(this);
        }

        public void SetState(State state)
        {
            // When several hook handlers are attached, only the last one's result is used.
            state = OnEvaluateStateSet(state);
            
            if (CurrentState == state)
                return;
            
            CurrentState = state;

            if (selectedOverlay)
                selectedOverlay.SetActive(CurrentState == State.Selected);
            
            OnStateUpdatedEvent?.Invoke(this, CurrentState);
        }

        protected virtual State OnEvaluateStateSet(State state) => OnEvaluateStateSetEvent?.Invoke(this, state) ?? state;
    }
}
