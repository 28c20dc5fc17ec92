/*
 * On enable, passes every child RigBuilder, inactive ones included, to the wardrobe controller, if
 * one exists.
 */
using UnityEngine;
using UnityEngine.Animations.Rigging;

public class AvatarRigSetter : MonoBehaviour
{
    private void OnEnable()
    {
        RigBuilder[] rigs = GetComponentsInChildren<RigBuilder>(true);

        WardrobeObjectSwitchController.Instance?.SetRig(rigs);
    }
}
