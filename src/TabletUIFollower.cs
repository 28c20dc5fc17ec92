/*
 * Keeps the tablet UI attached to the player. Each LateUpdate in VR mode it eases the tablet
 * canvas toward an offset on the hand target; otherwise it places this object in front of the main
 * camera. ToggleTablet flips visibility and hides a fully visible settings panel while the tablet
 * is open, restoring it on close. It also closes the friends profile view. Other scripts reach the
 * component through the static Instance.
 */
using Convai.Scripts.Runtime.UI;
using UnityEngine;

public class TabletUIFollower : MonoBehaviour
{
    public static TabletUIFollower Instance;
    
    [Header("Target UI Root")]
    public GameObject tabletCanvas;
    public GameObject tabletUIParent;
    public Transform handTransform;
    public bool ignoreTablet = false;

    [Header("Follow Settings")]
    public float followDistance = 1.5f;       // en Meter
    public float heightOffset = -0.2f;        // Höhenanpassung (z.B. leicht nach unten)
    public float rotationSmoothTime = 0.3f;   // glatte Rotation
    // Position relative zur Hand (z.B. nach vorne und leicht nach rechts)
    public Vector3 handPositionOffset = new Vector3(0f, 0f, 0.2f);
    public Vector3 handRotationOffset = Vector3.zero;
    public bool isTabletVisible = false;
    public bool isUISettingsVisible = false;
    
    public UISettingsPanel _uiSettingsPanel;
    
    public bool activeVRMode;
    
    
    private void Awake()
    {
        // The last instance to wake becomes Instance.
        Instance = this;
        _uiSettingsPanel = FindObjectOfType<UISettingsPanel>();

    }

    void LateUpdate()
    {
        // LateUpdate reads hand and camera positions after all Update calls of the frame have run.
        UpdateFollow();
    }

    [ContextMenu("Toggle Tablet Mode")]
    public void ToggleTablet()
    {
        if (ignoreTablet) return;
        
        activeVRMode = GlobalGameManager.Instance.GameManager.IsVRMode;
        
        // The hand is re-read from the active rig on each toggle, so a rig change is picked up the
        // next time the tablet is toggled.
        handTransform = GlobalGameManager.Instance.GameManager.ActiveRig.rightHandTarget;
        isTabletVisible = !isTabletVisible;
        ShowTablet(isTabletVisible);

        if (_uiSettingsPanel != null)
        {
            CanvasGroup uiSettingsGroup = GetUISettingsCanvasGroup();
            
            // Read when the tablet opens and kept until it closes; the settings panel counts as
            // open only at full alpha on its first child's CanvasGroup.
            if (isTabletVisible)
                isUISettingsVisible = uiSettingsGroup != null && uiSettingsGroup.alpha == 1.0f;

            // On opening, this hides a visible settings panel; on closing, it shows it again,
            // because isUISettingsVisible keeps the value read at opening.
            if (isUISettingsVisible)
            {
                _uiSettingsPanel.ToggleSettingsPanel(!isTabletVisible);
            }
        }

        if (TabletUIManager.Instance != null)
            TabletUIManager.Instance.FriendsPanel.GetComponent<FriendPanelController>()
                .ToggleViewProfile(false, null);
    }

    public void ShowTablet(bool isShow = true)
    {
        tabletUIParent.SetActive(isShow);
        CursorController.Instance?.SetCursorState(isShow);
    }

    void UpdateFollow()
    {
        // Fraction of the remaining gap closed per frame; at 60 fps with 0.3 s it is about 0.056.
        // A frame longer than rotationSmoothTime snaps to the target, since Lerp and Slerp clamp t
        // to 1.
        float smoothT = (rotationSmoothTime > 0f) ? (Time.deltaTime / rotationSmoothTime) : 1f;

        if (GlobalGameManager.Instance.GameManager.IsVRMode && handTransform != null && tabletCanvas != null)
        {
            Transform uiTarget = tabletCanvas.transform;

            Vector3 targetPos = handTransform.TransformPoint(handPositionOffset);
            Quaternion targetRot = handTransform.rotation * Quaternion.Euler(handRotationOffset);

            uiTarget.position = Vector3.Lerp(uiTarget.position, targetPos, smoothT);
            uiTarget.rotation = Quaternion.Slerp(uiTarget.rotation, targetRot, smoothT);
        }
        else
        {
            // Fallback. Wenn keine Hand zugewiesen ist, früheres Kamera-Follow
            Camera mainCam = Camera.main;
            if (mainCam == null)
            {
                Debug.LogWarning("No MainCamera found in the scene!");
                return;
            }

            Transform camTr = mainCam.transform;
            Vector3 targetPos = camTr.position + (camTr.forward * followDistance) + (camTr.up * heightOffset);
            // In this branch position is set outright and only rotation is eased, and it moves
            // this object rather than tabletCanvas.
            transform.position = targetPos;

            Quaternion targetRot = Quaternion.LookRotation(camTr.forward, Vector3.up);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, smoothT);
        }
    }

    public CanvasGroup GetUISettingsCanvasGroup()
    {
        if (_uiSettingsPanel != null)
            return _uiSettingsPanel.transform.GetChild(0).GetComponent<CanvasGroup>();
        return null;
    }
}
