/*
 * Records for individual items: each holds a master ID naming its definition and its own instance
 * ID, plus an UpdatableData that views listen to for changes. The generic subclass adds typed
 * access to the definition.
 */
using System;
using UnityEngine;

namespace ValteLor
{
    [Serializable]
    public abstract class InstanceData : IMasterID, IInstanceID
    {
        [SerializeField] private string masterID;
        [SerializeField] private string instanceID;
        [Newtonsoft.Json.JsonIgnore] public string MasterID => masterID;
        [Newtonsoft.Json.JsonIgnore] public virtual string InstanceID => instanceID;
        /// <summary>
        /// Recreated on first access if the field is null, so callers never get null.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore] public UpdatableData UpdatableData => updatableData ??= new();

        [Newtonsoft.Json.JsonIgnore] 
        private UpdatableData updatableData = new();
        
        protected InstanceData(string masterID, string instanceID)
        {
            this.masterID = masterID;
            this.instanceID = instanceID;
        }
    }

    public abstract class InstanceData<T> : InstanceData where T : GameData
    {
        public abstract T GameData { get; }
        
        public InstanceData(string masterID, string instanceID) : base(masterID, instanceID)
        {
            
        }
    }
}
