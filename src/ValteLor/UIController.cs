/*
 * Base for panels that show and hide a container GameObject and record hidden, initializing and
 * visible states, whose enum values each subclass supplies.
 */
using System;
using System.Threading.Tasks;
using Samples.Whiteboard;
using UnityEngine;

namespace ValteLor
{
    public abstract class UIController<TState> : MonoBehaviour where TState : Enum
    {
        [SerializeField]
        private GameObject container;
        private StateController<TState> currentState = new();
        public StateController<TState> CurrentState => currentState;

        protected abstract TState VisisibleState { get; }
        protected abstract TState HiddenState { get; }
        protected abstract TState InitializeState { get; }

        /// <summary>
        /// The container is active before Initialize runs, and the state becomes visible only after
        /// Initialize completes. Because this is async void, callers cannot await it or catch its
        /// exceptions.
        /// </summary>
        public virtual async void Show()
        {
            container.SetActive(true);
            await Initialize();
            currentState.Value = VisisibleState;
        }

        public virtual void Hide()
        {
            container.SetActive(false);
            currentState.Value = HiddenState;
        }

        protected virtual async Task Initialize()
        {
            currentState.Value = this.InitializeState;
            await Task.CompletedTask;
        }
    }
}
