// Stand-in for Photon Fusion's networking attributes ([Networked], [Capacity], [Rpc], [RpcTarget]) and RPC enums.
using System;

namespace Fusion
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NetworkedAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class CapacityAttribute : Attribute
    {
        public CapacityAttribute(int length) { Length = length; }
        public int Length { get; }
    }

    [Flags] public enum RpcSources { StateAuthority = 1, InputAuthority = 2, Proxies = 4, All = 7 }
    [Flags] public enum RpcTargets { StateAuthority = 1, InputAuthority = 2, Proxies = 4, All = 7 }
    public enum RpcChannel { Reliable, Unreliable }
    public enum RpcHostMode { SourceIsServer, SourceIsHostPlayer }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RpcAttribute : Attribute
    {
        public RpcAttribute() : this(RpcSources.All, RpcTargets.All) { }
        public RpcAttribute(RpcSources sources, RpcTargets targets) { Sources = sources; Targets = targets; }
        public RpcSources Sources { get; }
        public RpcTargets Targets { get; }
        public bool InvokeLocal { get; set; } = true;
        public bool TickAligned { get; set; } = true;
        public RpcChannel Channel { get; set; } = RpcChannel.Reliable;
        public RpcHostMode HostMode { get; set; } = RpcHostMode.SourceIsServer;
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class RpcTargetAttribute : Attribute { }
}
