// Stand-in for Photon Fusion's NetworkString<TSize>: a string limited to the capacity of its size type (_16 .. _512).
using System;

namespace Fusion
{
    public interface IFixedStorage { }
    public struct _16 : IFixedStorage { }
    public struct _512 : IFixedStorage { }

    [Serializable]
    public struct NetworkString<TSize> : IEquatable<NetworkString<TSize>> where TSize : unmanaged, IFixedStorage
    {
        public static readonly int Capacity = int.Parse(typeof(TSize).Name.Substring(1));
        /// <summary>
        /// This stub holds an ordinary managed string. Fusion keeps the characters in fixed-size
        /// storage inside the struct itself.
        /// </summary>
        private string _value;

        public NetworkString(string value) { _value = Clamp(value, Capacity); }
        public string Value { get => _value ?? string.Empty; set => _value = Clamp(value, Capacity); }
        public int Length => Value.Length;

        internal static string Clamp(string s, int capacity) => s == null || s.Length <= capacity ? s : s.Substring(0, capacity);
        public static implicit operator NetworkString<TSize>(string s) => new NetworkString<TSize>(s);
        public static implicit operator string(NetworkString<TSize> s) => s.Value;
        public bool Equals(NetworkString<TSize> other) => Value == other.Value;
        public override bool Equals(object obj) => obj is NetworkString<TSize> n ? Equals(n) : obj is string s && s == Value;
        public override int GetHashCode() => Value.GetHashCode();
        public static bool operator ==(NetworkString<TSize> a, NetworkString<TSize> b) => a.Value == b.Value;
        public static bool operator !=(NetworkString<TSize> a, NetworkString<TSize> b) => a.Value != b.Value;
        public override string ToString() => Value;
    }
}
