/*
 * Set of equipped accessories that allows one accessory per slot kind: equipping replaces whatever
 * already occupies the same item type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ValteLor
{
    [Serializable]
    public class AccessoryInstanceDataSet : EquipableInstanceDataSet<AccessoryInstanceData>
    {
        public override void EquipItem(AccessoryInstanceData instanceData)
        {
            var itemType = instanceData.GameData.Itemtype;
            // Null when that slot is empty, in which case no matching entry is removed before the
            // add.
            var toRemove = dataList.FirstOrDefault(x => x.GameData.Itemtype == itemType);
            
            // remove the item already equipped with the same item type
            dataList.Remove(toRemove);
            
            // add
            base.EquipItem(instanceData);
        }
    }
}
