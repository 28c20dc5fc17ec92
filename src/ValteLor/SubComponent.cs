/*
 * Base behaviour holding the data it was initialized with; subclasses extend Initialize.
 */
using UnityEngine;

namespace ValteLor
{
    public abstract class SubComponent<T> : MonoBehaviour
    {
        public T Data { get; private set; }

        public virtual void Initialize(T data)
        {
            Data = data;
        }
    }
}
