// Stand-in for the Whiteboard sample's StateController<T> (Samples.Whiteboard): a value holder that reports changes.
using System;
using System.Collections.Generic;

namespace Samples.Whiteboard
{
    public class StateController<T>
    {
        T value;
        public event Action<T> OnValueChanged;
        public T Value
        {
            get => value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                this.value = value;
                OnValueChanged?.Invoke(value);
            }
        }
    }
}
