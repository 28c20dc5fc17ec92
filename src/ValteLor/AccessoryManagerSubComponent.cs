/*
 * Keeps the spawned accessory objects on the avatar in step with an equipped-accessory set. Each
 * configured body part finds the accessory for its slot, then respawns the prefab under its parent
 * when the definition changed, or destroys and clears it when the slot is empty. Calling
 * Initialize again with updated data re-syncs the visuals.
 */
using System;
using UnityEngine;

namespace ValteLor
{
    public class AccessoryManagerSubComponent : SubComponent<AccessoryInstanceDataSet>
    {
        private AccessoryInstanceDataSet AccessoryInstanceDataSet => Data;
        
        [SerializeField] private BodyPart[] bodyParts;

        public override void Initialize(AccessoryInstanceDataSet data)
        {
            base.Initialize(data);
            
            foreach (var bodyPart in bodyParts) {
                // First equipped entry whose slot matches this body part; null when the slot is
                // empty.
                var curAccessoryInstanceData = data.DataList.Find(x => x.GameData.Itemtype == bodyPart.itemType);

                if (curAccessoryInstanceData != null) {
                    // Change logic 
                    if (bodyPart.accessoryData == curAccessoryInstanceData.GameData) continue;
                    
                    // The old object is destroyed before the new one is spawned, so a part never
                    // shows two accessories.
                    Destroy(bodyPart.accessoryInstance);
                    bodyPart.accessoryData = curAccessoryInstanceData.GameData;
                    bodyPart.accessoryInstance = Instantiate(curAccessoryInstanceData.GameData.PrefabObject, bodyPart.itemParent);
                }
                else {
                    // remove old accesory if still loaded
                    Destroy(bodyPart.accessoryInstance);
                    
                    // Reset
                    bodyPart.accessoryData = null;
                    bodyPart.accessoryInstance = null;
                }
            }
        }

        [Serializable]
        public class BodyPart
        {
            public AccessoryData.ItemType itemType;
            public Transform itemParent;
            public AccessoryData accessoryData;
            public GameObject accessoryInstance;
        }
    }
}
