/*
 * Switches the avatar between two prepared bodies. It turns one root on and the other off, then
 * points the network rig and the animation controller at the chosen body's hands, headset,
 * animator and IK constraints. In the wardrobe, Start hands this controller to GenderSelectionUI,
 * whose toggles call SelectFemale or SelectMale. Those calls also store the choice on
 * AppearanceController and in the global player appearance. Without that UI, Start picks the body
 * from appearanceController.IsFemale and writes nothing back.
 */
using UnityEngine;

/// <summary>
/// Per-body references that ApplyAvatar copies into the shared rig and animation components.
/// </summary>
[System.Serializable]
public class AvatarSetup
{
    public GameObject avatarRoot;

    [Header("Network Rig")]
    public Transform leftHand;
    public Transform rightHand;
    public Transform headset;

    [Header("Animation")]
    public Animator animator;

    [Header("IK Rigs")]
    public UnityEngine.Animations.Rigging.TwoBoneIKConstraint rightArmIK;
    public UnityEngine.Animations.Rigging.TwoBoneIKConstraint leftArmIK;
    public UnityEngine.Animations.Rigging.TwoBoneIKConstraint rightFootIK;
    public UnityEngine.Animations.Rigging.TwoBoneIKConstraint leftFootIK;
}

public class GenderController : MonoBehaviour
{
    [Header("Avatar Setups")]
    [SerializeField] private AvatarSetup femaleAvatar;
    [SerializeField] private AvatarSetup maleAvatar;

    [Header("Target Components")]
    [SerializeField] private Fusion.XR.Shared.Rig.NetworkRig networkRig;
    [SerializeField] private CharacterAnimationPropertyController animationController;
    [SerializeField] private AppearanceController appearanceController;

    private void Start()
    {
        // This hand-off may call SelectFemale or SelectMale right away if a toggle is already on.
        GenderSelectionUI.Instance?.SetAvatarController(this);

        // Without the wardrobe's toggles (in rooms) the avatar's networked gender picks the body.
        if (GenderSelectionUI.Instance == null)
        {
            if (appearanceController.IsFemale)
                ApplyAvatar(femaleAvatar, maleAvatar);
            else
                ApplyAvatar(maleAvatar, femaleAvatar);
        }
    }

    /// <summary>
    /// Applies the female body and then records the choice on both the appearance controller and
    /// the global player data, skipping whichever is absent.
    /// </summary>
    public void SelectFemale()
    {
        ApplyAvatar(femaleAvatar, maleAvatar);
        if (appearanceController != null)
            appearanceController.SetCurrentAvatar(true);
        if (GlobalGameManager.Instance != null)
            GlobalGameManager.Instance.PlayerProperty.playerAppearance.gender = PlayerAppearance.Gender.female;

    }

    public void SelectMale()
    {
        ApplyAvatar(maleAvatar, femaleAvatar);
        if (appearanceController != null)
            appearanceController.SetCurrentAvatar(false);

        if (GlobalGameManager.Instance != null)
            GlobalGameManager.Instance.PlayerProperty.playerAppearance.gender = PlayerAppearance.Gender.male;

    }

    /// <summary>
    /// The selected root is activated before the other is turned off. When networkRig is set, the
    /// selected setup's hand and headset transforms must be assigned, because GetComponent is
    /// called on them.
    /// </summary>
    private void ApplyAvatar(AvatarSetup selected, AvatarSetup disabledAvatar)
    {
        if (selected.avatarRoot != null)
            selected.avatarRoot.SetActive(true);

        if (disabledAvatar.avatarRoot != null)
            disabledAvatar.avatarRoot.SetActive(false);

        // Network rig
        if (networkRig != null)
        {
            networkRig.leftHand = selected.leftHand.GetComponent<Fusion.XR.Shared.Rig.NetworkHand>();
            networkRig.rightHand = selected.rightHand.GetComponent<Fusion.XR.Shared.Rig.NetworkHand>();
            networkRig.headset = selected.headset.GetComponent<Fusion.XR.Shared.Rig.NetworkHeadset>();
        }

        // Animations
        if (animationController != null)
        {
            // Only the references are swapped; the controller keeps driving whichever animator and
            // IK constraints it was last given.
            animationController.animator = selected.animator;

            animationController.rightArmIKRig = selected.rightArmIK;
            animationController.leftArmIKRig = selected.leftArmIK;

            animationController.rightFootIKRig = selected.rightFootIK;
            animationController.leftFootKRig = selected.leftFootIK;
        }
    }
}
