/*
 * Each frame, compares the local networked player's object and the GameManager's active rig with
 * the pair it last saw. Only when either one changes does it ask the player's
 * CharacterAnimationPropertyController to reread the rig data. TryGetActive gives other code the
 * active rig's Rigidbody, transform and camera, read from the same GlobalGameManager state.
 */
using UnityEngine;

/// <summary>
/// Bridges the active rig and the local user's player object: the character follows whichever rig
/// is active.
/// </summary>
public class RigBridgeController : MonoBehaviour
{
    public static RigBridgeController Instance { get; private set; }

    public GameObject UserPrefabObj => NetworkedPlayer.Local != null ? NetworkedPlayer.Local.gameObject : null;

    private GameObject bridgedUser;
    private RigSource bridgedRig;

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        GameObject user = UserPrefabObj;
        RigSource rig = GlobalGameManager.Instance != null ? GlobalGameManager.Instance.GameManager.ActiveRig : null;
        // This check limits SetRigSourceData to one call per change. Both values being null counts
        // as unchanged, for example before the local player spawns.
        if (user == bridgedUser && rig == bridgedRig)
            return;

        bridgedUser = user;
        bridgedRig = rig;
        var animationController = user != null ? user.GetComponentInChildren<CharacterAnimationPropertyController>() : null;
        if (animationController != null)
            animationController.SetRigSourceData();
    }

    public static bool TryGetActive(out Rigidbody activeRigidbody, out Transform activeRig, out Transform activeCam)
    {
        RigSource rig = GlobalGameManager.Instance != null ? GlobalGameManager.Instance.GameManager.ActiveRig : null;
        if (rig == null)
        {
            activeRigidbody = null;
            activeRig = null;
            activeCam = null;
            return false;
        }

        activeRigidbody = rig.GetComponent<Rigidbody>();
        activeRig = rig.transform;
        Camera camera = rig.GetComponentInChildren<Camera>();
        // A rig with no Camera child still returns true, with activeCam set to null.
        activeCam = camera != null ? camera.transform : null;
        return true;
    }
}
