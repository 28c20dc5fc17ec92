/*
 * Base for views bound to one data item, with a fixed load sequence: skip if the data is
 * unchanged, stop listening to old updates, unload, load, apply defaults, draw visuals, then
 * listen for updates so Refresh redraws on change.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace ValteLor
{
    public abstract class ItemView<TData> : MonoBehaviour
    {
        public TData Data { get; private set; }
        /// <summary>
        /// Null here, so linking does nothing unless a subclass returns a source.
        /// </summary>
        protected virtual UpdatableData UpdatableData => null;

        private event Action OnSetupDefaultValues;
        
        public virtual async Task InitializeAsync(TData data, Action onSetupDefaultValues = null, bool force = false)
        {
            // With force false, passing the same data again does nothing, so defaults and the
            // callback are not reapplied.
            if (!force && EqualityComparer<TData>.Default.Equals(Data, data))
                return;
                
            OnSetupDefaultValues = onSetupDefaultValues;
            
            UnlinkUpdatableData();
            
            await UnloadAsync();
            await LoadDataAsync(data);
            
            SetupDefaultValues();
            SetupVisuals();

            LinkUpdatableData();
        }

        protected virtual Task UnloadAsync()
        {
            Data = default;
            return Task.CompletedTask;
        }

        protected virtual Task LoadDataAsync(TData data)
        {
            Data = data;
            return Task.CompletedTask;
        }
        
        protected virtual void SetupVisuals() { }

        protected virtual void SetupDefaultValues() => OnSetupDefaultValues?.Invoke();

        public void Refresh()
        {
            SetupVisuals();
        }
        
        private void UnlinkUpdatableData() => UpdatableData?.RemoveListener(Refresh);
        private void LinkUpdatableData() => UpdatableData?.AddListener(Refresh);
    }
}
