// Stand-in for Photon Fusion's networking attributes ([Networked], [Capacity], [Rpc], [RpcTarget]) and RPC enums.
using System;

namespace Fusion
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NetworkedAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class CapacityAttribute : Attribute
    {
        /// <summary>
        /// The length is ignored here; in Fusion it sizes a networked string or collection.
        /// </summary>
        public CapacityAttribute(int length) { }
    }

    [Flags] public enum RpcSources { StateAuthority = 1, InputAuthority = 2, Proxies = 4, All = 7 }
    [Flags] public enum RpcTargets { StateAuthority = 1, InputAuthority = 2, Proxies = 4, All = 7 }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RpcAttribute : Attribute
    {
        public RpcAttribute(RpcSources sources, RpcTargets targets) { Sources = sources; Targets = targets; }
        public RpcSources Sources { get; }
        public RpcTargets Targets { get; }
        public bool InvokeLocal { get; set; } = true;
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class RpcTargetAttribute : Attribute { }
}
