/*
 * Owned accessory record that stores only its master ID and resolves the accessory definition from
 * master data on every read, keeping that definition out of JSON.
 */
using System;
using UnityEngine;

namespace ValteLor
{
    [Serializable]
    public class AccessoryInstanceData : EquipableInstanceData<AccessoryData>
    {
        [Newtonsoft.Json.JsonIgnore] public override AccessoryData GameData => MasterDataCollection.Instance.AccessoryDataCollection.GetData(MasterID);
        
        public AccessoryInstanceData(string masterID) : base(masterID) { }
    }
}
