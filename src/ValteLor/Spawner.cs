/*
 * A serializable helper that instantiates a prefab under the given parent, or else under the
 * Inspector-set container, and records each copy. Clear destroys every recorded copy that is still
 * alive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValteLor
{
    /// <summary>
    /// Spawns copies of a prefab under its container and clears them again.
    /// </summary>
    [Serializable]
    public class Spawner<T> where T : Component
    {
        [SerializeField] private Transform container;

        private readonly List<T> spawned = new List<T>();

        public T Spawn(T prefab, Transform parent = null, Action<T> onSpawned = null)
        {
            T item = UnityEngine.Object.Instantiate(prefab, parent != null ? parent : container);
            spawned.Add(item);
            // The copy is recorded before the callback runs, so Clear still removes it even if the
            // callback throws.
            onSpawned?.Invoke(item);
            return item;
        }

        public void Clear()
        {
            foreach (var item in spawned)
            {
                if (item != null)
                    UnityEngine.Object.Destroy(item.gameObject);
            }
            spawned.Clear();
        }
    }
}
