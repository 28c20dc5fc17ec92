/*
 * Equippable record whose instance ID is its master ID, so one definition maps to one instance.
 */
using System;
using UnityEngine;

namespace ValteLor
{
    [Serializable]
    public abstract class EquipableInstanceData<T> : InstanceData<T> where T : EquipableData
    {
        [Newtonsoft.Json.JsonIgnore] public override string InstanceID => MasterID;

        protected EquipableInstanceData(string masterID) : base(masterID, masterID) { }
    }
}
