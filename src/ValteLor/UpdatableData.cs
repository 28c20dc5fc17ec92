/*
 * Batches change notices. MarkDirty queues the instance once on a static event, and each
 * ExecuteRefreshRequest call runs every queued Refresh, which unsubscribes itself and invokes the
 * instance's listeners. Several MarkDirty calls between requests therefore give a single update.
 */
using System;
using TMPro;
using UnityEngine;

namespace ValteLor
{
    public class UpdatableData
    {
        bool isDirty = false;

        public void MarkDirty()
        {
            if (isDirty) return;

            isDirty = true;
            OnRefreshRequest += Refresh;
        }

        void Refresh()
        {
            isDirty = false;
            OnRefreshRequest -= Refresh;
            OnUpdate?.Invoke();
        }

        private event Action OnUpdate;
        private static event Action OnRefreshRequest;

        public void AddListener(Action listener)
        {
            OnUpdate += listener;
        }

        public void RemoveListener(Action listener)
        {
            OnUpdate -= listener;
        }

        public static void ExecuteRefreshRequest()
        {
            OnRefreshRequest?.Invoke();
        }
    }
}
