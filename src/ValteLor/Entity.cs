/*
 * Base behaviour that stores the instance data it was initialized with; subclasses extend
 * Initialize.
 */
using UnityEngine;

namespace ValteLor
{
    public class Entity<T> : MonoBehaviour where T : InstanceData
    {
        public T InstanceData { get; private set; }
        
        public virtual void Initialize(T instanceData)
        {
            this.InstanceData = instanceData;
        }
    }
}
