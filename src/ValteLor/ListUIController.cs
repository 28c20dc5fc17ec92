/*
 * Fills a list panel with one spawned item view per data element and forwards each item's click as
 * a selection event typed to the item view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValteLor
{
    public class ListUIController<TItemViewSelectable, TGameData> : UIController<ListUIController<TItemViewSelectable, TGameData>.State>
        where TItemViewSelectable : ItemViewSelectable<TGameData>
    {
        [Flags]
        public enum State
        {
            Hidden = 0,
            Visible = 1 << 0,
            Initializing = 1 << 1,
        }

        [SerializeField]
        private Spawner<TItemViewSelectable> spawner;
        [SerializeField]
        private TItemViewSelectable prefab;

        public event Action<TItemViewSelectable> OnSelectedUpdated;

        protected override State VisisibleState => State.Visible;
        protected override State HiddenState => State.Hidden;
        protected override State InitializeState => State.Initializing;

        public virtual void Initialize(IEnumerable<TGameData> collection, Action<TItemViewSelectable> onSelectedUpdated = null)
        {
            spawner.Clear();
            // Assignment replaces any earlier subscribers, and passing null leaves the event
            // empty.
            OnSelectedUpdated = onSelectedUpdated;

            foreach (var data in collection)
            {
                spawner.Spawn(
                    prefab,
                    null,
                    async item =>
                    {
                        // foreach gives each iteration its own data variable, so every lambda
                        // initializes its item with its own element.
                        await item.InitializeAsync(data, () => item.OnClickEvent += OnClickEvent, false);
                    });
            }
        }

        protected virtual void OnClickEvent(ItemViewSelectable<TGameData> itemViewSelectable)
        {
            // The as cast passes null when the clicked view is not a TItemViewSelectable.
            OnSelectedUpdated?.Invoke(itemViewSelectable as TItemViewSelectable);
        }
    }
}
