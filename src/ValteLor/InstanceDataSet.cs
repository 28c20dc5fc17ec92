/*
 * Lists of instance data; the equipable variant adds or removes entries, and subclasses can
 * enforce slot rules on equip.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValteLor
{
    public abstract class InstanceDataSet<T> where T : InstanceData
    {
        [SerializeField] protected List<T> dataList;
        public List<T> DataList => dataList;
    }
    
    public abstract class EquipableInstanceDataSet<T> : InstanceDataSet<T> where T : InstanceData
    {
        public virtual void EquipItem(T instanceData)
        {
            dataList.Add(instanceData);
        }
        
        public virtual void UnequipItem(T instanceData)
        {
            // Removes every entry sharing the master ID, not just this object.
            dataList.RemoveAll(x => x.MasterID == instanceData.MasterID);
        }
    }
}
