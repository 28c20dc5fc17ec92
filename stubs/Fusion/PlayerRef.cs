// Stand-in for Photon Fusion's PlayerRef and NetworkId: plain value types naming a peer and a spawned object.
using System;

namespace Fusion
{
    [Serializable]
    public struct PlayerRef : IEquatable<PlayerRef>
    {
        private int _raw; // PlayerId + 1, so default(PlayerRef) is None

        public static PlayerRef None => default;
        public static PlayerRef FromIndex(int playerId) => new PlayerRef { _raw = playerId + 1 };
        public int PlayerId => _raw - 1;
        public bool IsNone => _raw == 0;

        public bool Equals(PlayerRef other) => _raw == other._raw;
        public override bool Equals(object obj) => obj is PlayerRef p && Equals(p);
        public override int GetHashCode() => _raw;
        public static bool operator ==(PlayerRef a, PlayerRef b) => a._raw == b._raw;
        public static bool operator !=(PlayerRef a, PlayerRef b) => a._raw != b._raw;
        public override string ToString() => IsNone ? "[Player:None]" : $"[Player:{PlayerId}]";
    }

    [Serializable]
    public struct NetworkId : IEquatable<NetworkId>
    {
        public uint Raw;
        public bool IsValid => Raw != 0;
        public bool Equals(NetworkId other) => Raw == other.Raw;
        public override bool Equals(object obj) => obj is NetworkId n && Equals(n);
        public override int GetHashCode() => (int)Raw;
        public static bool operator ==(NetworkId a, NetworkId b) => a.Raw == b.Raw;
        public static bool operator !=(NetworkId a, NetworkId b) => a.Raw != b.Raw;
        public override string ToString() => $"[Id:{Raw}]";
    }
}
