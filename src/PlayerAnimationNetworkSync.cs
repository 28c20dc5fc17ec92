/*
 * Holds the replicated locomotion speeds and four IK on/off flags, which the animation controller
 * writes on its owner and reads on other instances.
 */
using Fusion;
using UnityEngine;

public class PlayerAnimationNetworkSync : NetworkBehaviour
{
    [Networked] public float NetSpeedX { get; set; }
    [Networked] public float NetSpeedY { get; set; }
    [Networked] public bool NetRightArmIK { get; set; }
    [Networked] public bool NetLeftArmIK { get; set; }
    [Networked] public bool NetRightFootIK { get; set; }
    [Networked] public bool NetLeftFootIK { get; set; }
}
