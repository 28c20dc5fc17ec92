/*
 * Turns on the wardrobe objects for the current mode and sets avatar IK rigs from
 * GlobalGameManager's VR flag. SetGameobjects only activates the matching array and leaves the
 * other array as it is. SetRig makes each builder's first layer active only in VR mode.
 */
using UnityEngine;

public class WardrobeObjectSwitchController : MonoBehaviour
{
    public static WardrobeObjectSwitchController Instance;
    [SerializeField] private GameObject[] VRObjects;
    [SerializeField] private GameObject[] DesktopObjects;

    private void Awake()
    {
        Instance = this;
    }

    public void SetGameobjects()
    {
        if (GlobalGameManager.Instance.GameManager.IsVRMode)
        {
            foreach (GameObject gam in VRObjects)
            {
                gam.SetActive(true);
            }
        }
        else
        {
            foreach (GameObject gam in DesktopObjects)
            {
                gam.SetActive(true);
            }
        }
    }

    public void SetRig(UnityEngine.Animations.Rigging.RigBuilder[] avatarObjects)
    {
        foreach (var rigBuilder in avatarObjects)
        {
            // Null builders and builders with no layers are skipped.
            if (rigBuilder == null || rigBuilder.layers == null || rigBuilder.layers.Count <= 0)
            {
                continue;
            }

            var layer = rigBuilder.layers[0];
            layer.active = GlobalGameManager.Instance.GameManager.IsVRMode;
            rigBuilder.layers[0] = layer;
        }
    }
}
