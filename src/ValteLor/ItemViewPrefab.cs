/*
 * View that rebuilds one prefab child under a content transform each time visuals are set up.
 */
using UnityEngine;

namespace ValteLor
{
    public abstract class ItemViewPrefab<TData, TPrefab> : ItemView<TData> where TPrefab : MonoBehaviour
    {
        [SerializeField] private Transform content;
        public abstract TPrefab Prefab { get; }
        
        public TPrefab PrefabInstance { get; private set; }

        protected override void SetupVisuals()
        {
            // With no prefab assigned, any earlier instance is left in place.
            if (!Prefab)
                return;

            if (PrefabInstance)
                Destroy(PrefabInstance.gameObject);
            
            PrefabInstance = Instantiate(Prefab, content);
        }
    }
}
