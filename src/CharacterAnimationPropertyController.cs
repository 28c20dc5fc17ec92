/*
 * Turns the frame-to-frame movement of a chosen transform into planar speeds for an animator, and
 * mirrors those speeds and four IK constraint on/off states across the network through a sibling
 * PlayerAnimationNetworkSync. On the instance with input authority, Update measures, smooths and
 * publishes the velocity, and LateUpdate publishes IK weights as bools. On other instances both
 * methods apply the networked values instead. SetRigSourceData, SetMotionTransform and
 * SetRigRigidbody choose what is measured and clear the measurement state, and SetIKRig sets IK
 * weights by rig type.
 */
using Fusion;
using UnityEngine;
using UnityEngine.Animations.Rigging;

public class CharacterAnimationPropertyController : NetworkBehaviour
{
    [Header("Animator")]
    [SerializeField] public Animator animator;

    [Header("Motion Source")]
    [SerializeField] private Transform motionTransform;

    [SerializeField] private string speedXParam = "SpeedX";
    [SerializeField] private string speedYParam = "SpeedY";
    [SerializeField] private Transform orientationSource;

    [Header("Filtering / Movement Settings")]
    [SerializeField] private float teleportThreshold = 1f;
    [SerializeField] private float smoothTime = 0.1f;
    [SerializeField] private float deadzone = 0.02f;
    [SerializeField] private float velocityScale = 1f;
    [SerializeField] private float maxPlanarSpeed = 15f;
    [SerializeField] private float animatorDampTime = 0.05f;

    private Vector3 lastPos;
    /// <summary>
    /// When false, the next measurement only records a new baseline position, so switching the
    /// tracked transform does not produce one huge delta.
    /// </summary>
    private bool lastPosValid;
    private Vector2 planarLocalVelocity;
    private Vector2 smoothedVelocity;
    /// <summary>
    /// Internal velocity state that Mathf.SmoothDamp carries between frames, one component per
    /// axis. It is reset together with smoothedVelocity.
    /// </summary>
    private Vector2 smoothVelRef;

    [Header("IKRigs")]
    [SerializeField] public TwoBoneIKConstraint rightArmIKRig;
    [SerializeField] private bool showLeftArmRig = true;
    [SerializeField] public TwoBoneIKConstraint leftArmIKRig;
    [SerializeField] public TwoBoneIKConstraint rightFootIKRig;
    [SerializeField] public TwoBoneIKConstraint leftFootKRig;

    private PlayerAnimationNetworkSync net;

    void Awake()
    {
        net = GetComponent<PlayerAnimationNetworkSync>();
    }

    /// <summary>
    /// Tracks the rigidbody's transform, and uses it for orientation only if no orientation is set
    /// yet. The measurement state is cleared even when rb is null.
    /// </summary>
    public void SetRigRigidbody(Rigidbody rb)
    {
        if (rb != null)
        {
            motionTransform = rb.transform;
            if (orientationSource == null)
            {
                orientationSource = rb.transform;
            }
        }

        lastPosValid = false;
        planarLocalVelocity = Vector2.zero;
        smoothedVelocity = Vector2.zero;
        smoothVelRef = Vector2.zero;
    }

    /// <summary>
    /// An explicit orientation always replaces the current one. Without it, the tracked transform
    /// is used only when no orientation existed.
    /// </summary>
    public void SetMotionTransform(Transform t, Transform orientation = null)
    {
        motionTransform = t;

        if (orientation != null)
        {
            orientationSource = orientation;
        }
        else if (orientationSource == null)
        {
            orientationSource = t;
        }

        lastPosValid = false;
        planarLocalVelocity = Vector2.zero;
        smoothedVelocity = Vector2.zero;
        smoothVelRef = Vector2.zero;
    }

    void Update()
    {
        if (animator == null) return;

        // The floor keeps the later division by dt and the damping calls finite on a zero-length
        // frame.
        float dt = Mathf.Max(Time.deltaTime, 0.0001f);

        bool isOwner = Object != null && Object.HasInputAuthority;

        if (isOwner)
        {
            UpdateLocalVelocity(dt);

            // Each axis eases toward the raw measurement over about smoothTime, using its own
            // entry of smoothVelRef. The animator then damps the result again by animatorDampTime.
            smoothedVelocity.x = Mathf.SmoothDamp(smoothedVelocity.x, planarLocalVelocity.x, ref smoothVelRef.x, smoothTime, Mathf.Infinity, dt);
            smoothedVelocity.y = Mathf.SmoothDamp(smoothedVelocity.y, planarLocalVelocity.y, ref smoothVelRef.y, smoothTime, Mathf.Infinity, dt);

            if (net != null)
            {
                // These smoothed values are what non-owner instances read in the else branch
                // below.
                net.NetSpeedX = smoothedVelocity.x;
                net.NetSpeedY = smoothedVelocity.y;
            }

            animator.SetFloat(speedXParam, smoothedVelocity.x, animatorDampTime, dt);
            animator.SetFloat(speedYParam, smoothedVelocity.y, animatorDampTime, dt);
        }
        else
        {
            // Without the sync component, remote animators ease toward zero speed.
            float targetX = net != null ? net.NetSpeedX : 0f;
            float targetY = net != null ? net.NetSpeedY : 0f;

            animator.SetFloat(speedXParam, targetX, animatorDampTime, dt);
            animator.SetFloat(speedYParam, targetY, animatorDampTime, dt);
        }
    }

    private void UpdateLocalVelocity(float dt)
    {
        if (motionTransform == null)
        {
            planarLocalVelocity = Vector2.zero;
            return;
        }

        Vector3 currentPos = motionTransform.position;

        if (!lastPosValid)
        {
            lastPos = currentPos;
            lastPosValid = true;
            planarLocalVelocity = Vector2.zero;
            return;
        }

        Vector3 delta = currentPos - lastPos;
        lastPos = currentPos;

        // With the default threshold of 1, a 1.5-unit jump between frames is dropped and also
        // zeroes the smoothed output, so a reposition does not animate as a sprint.
        if (delta.magnitude > teleportThreshold)
        {
            planarLocalVelocity = Vector2.zero;
            smoothedVelocity = Vector2.zero;
            smoothVelRef = Vector2.zero;
            return;
        }

        // Example: moving 0.05 units in a 0.02 s frame gives 2.5 units per second.
        Vector3 rawVel = delta / dt;

        Transform orientation = orientationSource != null ? orientationSource : motionTransform;
        Vector3 up = Vector3.up;

        Vector3 flatForward = Vector3.ProjectOnPlane(orientation.forward, up);

        // An orientation pointing almost straight up or down has no usable horizontal forward, so
        // world forward is used instead.
        if (flatForward.sqrMagnitude < 1e-6f)
        {
            flatForward = Vector3.forward;
        }
        else
        {
            flatForward.Normalize();
        }

        Quaternion planarRot = Quaternion.LookRotation(flatForward, up);

        Vector3 planarWorldVel = Vector3.ProjectOnPlane(rawVel, up);
        // Rotating by the inverse yaw expresses velocity relative to the facing. Facing world +X
        // and moving along +X at 2 gives localVel (0, 0, 2), which becomes SpeedX 0 and SpeedY 2
        // with velocityScale 1.
        Vector3 localVel = Quaternion.Inverse(planarRot) * planarWorldVel;

        Vector2 animVel = new Vector2(localVel.x, localVel.z) * velocityScale;

        // The deadzone applies per axis, so small sideways drift is zeroed while forward speed is
        // kept.
        if (Mathf.Abs(animVel.x) < deadzone) animVel.x = 0f;
        if (Mathf.Abs(animVel.y) < deadzone) animVel.y = 0f;

        // Clamping keeps direction. With maxPlanarSpeed 15, (12, 12), of length about 16.97,
        // becomes about (10.6, 10.6).
        animVel = Vector2.ClampMagnitude(animVel, maxPlanarSpeed);

        planarLocalVelocity = animVel;
    }

    void LateUpdate()
    {
        // Before the network object is spawned there is no authority to read.
        if (net == null || Object == null) return;

        if (rightArmIKRig == null ||
            leftArmIKRig == null ||
            rightFootIKRig == null ||
            leftFootKRig == null)
            return;

        bool isOwner = Object.HasInputAuthority;

        // The owner converts each weight to a bool with 0.5 as the cut-off, so a weight of exactly
        // 0.5 is sent as off.
        if (isOwner)
        {
            net.NetRightArmIK = rightArmIKRig.weight > 0.5f;
            // While the left arm is hidden, its networked flag keeps whatever value it last had.
            if (showLeftArmRig)
            {
                net.NetLeftArmIK = leftArmIKRig.weight > 0.5f;
            }
            net.NetRightFootIK = rightFootIKRig.weight > 0.5f;
            net.NetLeftFootIK = leftFootKRig.weight > 0.5f;
        }
        else
        {
            rightArmIKRig.weight = net.NetRightArmIK ? 1f : 0f;
            // showLeftArmRig is this instance's own field. SetIKRig returns early without input
            // authority, so on remote instances it keeps its serialized value.
            leftArmIKRig.weight = showLeftArmRig ? (net.NetLeftArmIK ? 1f : 0f) : 0f;
            rightFootIKRig.weight = net.NetRightFootIK ? 1f : 0f;
            leftFootKRig.weight = net.NetLeftFootIK ? 1f : 0f;
        }
    }

    public void SetIKRig(GameObject activeRigSourceObj)
    {
        // Object is dereferenced without a null check, so this needs a spawned network object. The
        // same holds for SetRigSourceData.
        if (!Object.HasInputAuthority || activeRigSourceObj == null)
            return;

        RigSource rigSource = activeRigSourceObj.GetComponent<RigSource>();

        if (rigSource == null)
        {
            return;
        }

        var type = rigSource.rigSourceType;
        Fusion.XR.Shared.Desktop.MouseCameraExtended cam = activeRigSourceObj.GetComponent<Fusion.XR.Shared.Desktop.MouseCameraExtended>();

        // Rig types other than MetaXR and Desktop leave every weight and showLeftArmRig unchanged.
        switch (type)
        {
            case RigSource.RigSourceType.MetaXR:
                showLeftArmRig = true;
                if (rightArmIKRig != null) rightArmIKRig.weight = 1f;
                if (leftArmIKRig != null) leftArmIKRig.weight = 1f;
                if (rightFootIKRig != null) rightFootIKRig.weight = 1f;
                if (leftFootKRig != null) leftFootKRig.weight = 1f;
                break;

            case RigSource.RigSourceType.Desktop:
                showLeftArmRig = false;

                // In first-person desktop view only the left arm constraint is weighted. Because
                // showLeftArmRig is now false, LateUpdate does not publish that arm.
                if (cam != null && cam.viewMode == Fusion.XR.Shared.Desktop.CameraViewMode.FPS)
                {
                    if (rightArmIKRig != null) rightArmIKRig.weight = 0f;
                    if (leftArmIKRig != null) leftArmIKRig.weight = 1f;
                }
                else
                {
                    if (rightArmIKRig != null) rightArmIKRig.weight = 0f;
                    if (leftArmIKRig != null) leftArmIKRig.weight = 0f;
                }

                if (rightFootIKRig != null) rightFootIKRig.weight = 0f;
                if (leftFootKRig != null) leftFootKRig.weight = 0f;
                break;
        }
    }

    public void SetRigSourceData()
    {
        if (!Object.HasInputAuthority)
            return;

        if (RigBridgeController.TryGetActive(out Rigidbody activeRigidbody, out Transform activeRig, out Transform activeCam))
        {
            if (activeRig != null)
            {
                // The active camera, when present, drives orientation, so speeds are measured
                // relative to the camera's horizontal heading.
                SetMotionTransform(activeRig, activeCam != null ? activeCam : activeRig);
                SetIKRig(activeRig.gameObject);
            }
            else if (activeRigidbody != null)
            {
                // This path runs only when TryGetActive supplies no rig transform, and it leaves
                // IK weights untouched.
                SetRigRigidbody(activeRigidbody);
            }
        }
    }
}
