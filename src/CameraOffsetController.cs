/*
 * Moves a camera transform with a DOTween sequence to one of four anchor points chosen by wardrobe
 * category, then lets the user swing it horizontally around an avatar with a mouse or one-finger
 * drag. Update turns input into horizontalOrbitAngle and orbitVelocity. Once no move tween is
 * playing, LateUpdate lets velocity slide the angle and rebuilds the camera pose from the current
 * point's offset to orbitTarget, rotated about world up. Orbiting stays off until MoveToPoint sets
 * currentCameraPoint, and every move resets the angle and velocity to zero. The first instance is
 * kept in Instance, and later ones destroy their GameObject.
 */
using DG.Tweening;
using UnityEngine;

public class CameraOffsetController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the surviving instance and cleared in OnDestroy only while it still refers
    /// to that instance.
    /// </summary>
    public static CameraOffsetController Instance;

    /// <summary>
    /// A label paired with the transform whose world position and rotation the camera takes when
    /// the angle is 0.
    /// </summary>
    [System.Serializable]
    public class CameraPoint
    {
        public string pointName;
        public Transform point;
    }

    /// <summary>
    /// Both the tween and the orbit write this transform's world position and rotation directly,
    /// and it must be assigned for either to run.
    /// </summary>
    [Header("Camera Offset Target")]
    [Tooltip("The camera or camera parent that moves between camera points.")]
    [SerializeField] private Transform cameraOffsetTarget;

    [Header("Orbit Target")]
    [Tooltip("The avatar transform that the camera rotates around.")]
    [SerializeField] private Transform orbitTarget;

    [Header("Tween Settings")]
    [SerializeField] private float moveDuration = 1f;
    [SerializeField] private Ease moveEase = Ease.OutCubic;

    [Header("Camera Points")]
    public CameraPoint eyesPoint;
    public CameraPoint headPoint;
    public CameraPoint bodyPoint;
    public CameraPoint legsPoint;

    [Header("Horizontal Orbit")]
    [SerializeField] private bool enableHorizontalOrbit = true;
    /// <summary>
    /// Degrees of orbit per pixel of horizontal pointer travel: a 40-pixel mouse drag at 0.25 turns
    /// the camera 10 degrees.
    /// </summary>
    [SerializeField] private float mouseOrbitSpeed = 0.25f;
    [SerializeField] private float touchOrbitSpeed = 0.15f;

    /// <summary>
    /// Applied in both directions, so 30 allows -30 to +30 degrees around the point's own pose, and
    /// any value of 0 or less turns clamping off.
    /// </summary>
    [Tooltip("Set to 0 for unlimited horizontal rotation.")]
    [SerializeField] private float maximumOrbitAngle = 0f;

    [Tooltip("Stops orbit input when the pointer is over UI.")]
    [SerializeField] private bool ignoreInputOverUI = true;

    [Header("Orbit Slide Effect")]
    [Tooltip("Allows the camera to keep moving briefly after releasing.")]
    [SerializeField] private bool enableInertia = true;

    /// <summary>
    /// Turns the last frame's drag step in degrees into degrees per second: a 2-degree step times
    /// 18 gives 36 deg/s when the user lets go.
    /// </summary>
    [Tooltip("Controls how strongly the camera continues sliding.")]
    [SerializeField] private float inertiaMultiplier = 18f;

    /// <summary>
    /// Lerp rate per second: at 5 and 60 fps the velocity keeps about 92% each frame.
    /// </summary>
    [Tooltip("Controls how quickly the sliding motion slows down.")]
    [SerializeField] private float inertiaDamping = 5f;

    [Tooltip("Stops very small remaining movement.")]
    [SerializeField] private float minimumOrbitVelocity = 0.01f;

    /// <summary>
    /// Holds the last move sequence. It pauses orbiting while it plays and is killed before a new
    /// move or when the object is destroyed.
    /// </summary>
    private Tween currentTween;
    /// <summary>
    /// Null until the first successful move, which keeps CanOrbit false.
    /// </summary>
    private CameraPoint currentCameraPoint;

    /// <summary>
    /// Degrees about world up relative to the current point, reset to 0 on every move.
    /// </summary>
    private float horizontalOrbitAngle;
    private float orbitVelocity;

    private bool isDragging;
    /// <summary>
    /// Read only by the mouse path, because touch uses touch.deltaPosition.
    /// </summary>
    private Vector2 previousPointerPosition;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    private void Update()
    {
        if (!CanOrbit())
            return;

        // The mouse handler returns whenever any touch exists, so a touch that Unity also reports
        // as mouse input isn't counted twice.
        HandleMouseOrbit();
        HandleTouchOrbit();
    }

    private void LateUpdate()
    {
        if (!CanOrbit())
            return;

        // While the move sequence plays it owns the transform. Drags made meanwhile still change
        // the angle in Update, and the change is applied once the tween ends.
        if (currentTween != null &&
            currentTween.IsActive() &&
            currentTween.IsPlaying())
        {
            return;
        }

        // Inertia runs first so a slide step shows in the same frame's pose.
        ApplyOrbitInertia();
        ApplyHorizontalOrbit();
    }

    private bool CanOrbit()
    {
        return enableHorizontalOrbit &&
               orbitTarget != null &&
               cameraOffsetTarget != null &&
               currentCameraPoint != null &&
               currentCameraPoint.point != null;
    }

    private void HandleMouseOrbit()
    {
        if (Input.touchCount > 0)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            // Returning here leaves isDragging false, so the hold branch ignores the whole press.
            if (IsPointerOverUI())
                return;

            isDragging = true;
            // Grabbing stops any slide still running.
            orbitVelocity = 0f;
            previousPointerPosition = Input.mousePosition;
        }

        if (Input.GetMouseButton(0) && isDragging)
        {
            Vector2 currentPointerPosition = Input.mousePosition;
            Vector2 pointerDelta = currentPointerPosition - previousPointerPosition;

            float horizontalDelta = pointerDelta.x * mouseOrbitSpeed;

            horizontalOrbitAngle += horizontalDelta;

            if (enableInertia)
                orbitVelocity = horizontalDelta * inertiaMultiplier;

            ClampOrbitAngle();

            previousPointerPosition = currentPointerPosition;
        }

        if (Input.GetMouseButtonUp(0))
        {
            isDragging = false;
        }
    }

    private void HandleTouchOrbit()
    {
        // No touches, or two or more, are ignored entirely.
        if (Input.touchCount != 1)
            return;

        Touch touch = Input.GetTouch(0);

        switch (touch.phase)
        {
            case TouchPhase.Began:
                if (IsTouchOverUI(touch.fingerId))
                    return;

                isDragging = true;
                orbitVelocity = 0f;
                previousPointerPosition = touch.position;
                break;

            case TouchPhase.Moved:
                // Reached when the touch began over UI and so never started a drag.
                if (!isDragging)
                    break;

                // deltaPosition is the pixel travel since the last frame.
                float horizontalDelta = touch.deltaPosition.x * touchOrbitSpeed;

                horizontalOrbitAngle += horizontalDelta;

                if (enableInertia)
                    orbitVelocity = horizontalDelta * inertiaMultiplier;

                ClampOrbitAngle();
                break;

            // orbitVelocity keeps its last Moved value, so lifting after a pause still slides.
            case TouchPhase.Stationary:
                break;

            case TouchPhase.Ended:
            case TouchPhase.Canceled:
                isDragging = false;
                break;
        }
    }

    /// <summary>
    /// Runs only after release, moving the angle by the leftover velocity and decaying it.
    /// </summary>
    private void ApplyOrbitInertia()
    {
        if (isDragging || !enableInertia)
            return;

        if (Mathf.Abs(orbitVelocity) <= minimumOrbitVelocity)
        {
            orbitVelocity = 0f;
            return;
        }

        horizontalOrbitAngle += orbitVelocity * Time.deltaTime;

        // Mathf.Lerp clamps t to 1, so at damping 5 any frame of 0.2 s or longer drops the
        // velocity straight to 0.
        orbitVelocity = Mathf.Lerp(
            orbitVelocity,
            0f,
            inertiaDamping * Time.deltaTime
        );

        ClampOrbitAngle();
    }

    /// <summary>
    /// Rotates the point's offset from orbitTarget about world up and turns the point's rotation by
    /// the same amount. With a point 2 m in front of the avatar and an angle of 90, the camera sits
    /// 2 m to the side and still faces the avatar.
    /// </summary>
    private void ApplyHorizontalOrbit()
    {
        Transform targetPoint = currentCameraPoint.point;

        Quaternion horizontalRotation =
            Quaternion.AngleAxis(horizontalOrbitAngle, Vector3.up);

        Vector3 offset =
            targetPoint.position - orbitTarget.position;

        cameraOffsetTarget.position =
            orbitTarget.position + horizontalRotation * offset;

        cameraOffsetTarget.rotation =
            horizontalRotation * targetPoint.rotation;
    }

    private void ClampOrbitAngle()
    {
        if (maximumOrbitAngle <= 0f)
            return;

        float previousAngle = horizontalOrbitAngle;

        horizontalOrbitAngle = Mathf.Clamp(
            horizontalOrbitAngle,
            -maximumOrbitAngle,
            maximumOrbitAngle
        );

        // Hitting the limit kills the velocity so inertia doesn't keep pushing against it.
        if (!Mathf.Approximately(previousAngle, horizontalOrbitAngle))
        {
            orbitVelocity = 0f;
        }
    }

    private bool IsPointerOverUI()
    {
        // Input is accepted when filtering is off or no EventSystem exists.
        if (!ignoreInputOverUI ||
            UnityEngine.EventSystems.EventSystem.current == null)
        {
            return false;
        }

        return UnityEngine.EventSystems
            .EventSystem.current
            .IsPointerOverGameObject();
    }

    private bool IsTouchOverUI(int fingerId)
    {
        if (!ignoreInputOverUI ||
            UnityEngine.EventSystems.EventSystem.current == null)
        {
            return false;
        }

        return UnityEngine.EventSystems
            .EventSystem.current
            .IsPointerOverGameObject(fingerId);
    }

    private void MoveToPoint(CameraPoint targetPoint)
    {
        // An invalid target changes nothing, and any running tween keeps playing.
        if (cameraOffsetTarget == null ||
            targetPoint == null ||
            targetPoint.point == null)
        {
            return;
        }

        // Killing first means only one sequence ever drives the transform.
        currentTween?.Kill();

        isDragging = false;
        orbitVelocity = 0f;
        horizontalOrbitAngle = 0f;

        // Set before the tween starts, so CanOrbit turns true but LateUpdate still yields to the
        // running tween.
        currentCameraPoint = targetPoint;

        Sequence moveSequence = DOTween.Sequence();

        moveSequence.Join(
            cameraOffsetTarget
                .DOMove(targetPoint.point.position, moveDuration)
                .SetEase(moveEase)
        );

        moveSequence.Join(
            cameraOffsetTarget
                .DORotateQuaternion(
                    targetPoint.point.rotation,
                    moveDuration
                )
                .SetEase(moveEase)
        );

        // Snaps the pose to the orbit formula with the current angle, which is 0 unless a drag
        // happened during the move.
        moveSequence.OnComplete(() =>
        {
            ApplyHorizontalOrbit();
        });

        currentTween = moveSequence;
    }

    /// <summary>
    /// These entries also let a move be started from the Inspector's context menu.
    /// </summary>
    [ContextMenu("Move To Eyes")]
    public void MoveToEyes()
    {
        MoveToPoint(eyesPoint);
    }

    [ContextMenu("Move To Head")]
    public void MoveToHead()
    {
        MoveToPoint(headPoint);
    }

    [ContextMenu("Move To Body")]
    public void MoveToBody()
    {
        MoveToPoint(bodyPoint);
    }

    [ContextMenu("Move To Legs")]
    public void MoveToLegs()
    {
        MoveToPoint(legsPoint);
    }

    public void MoveToPoints(CategoryItem.WardrobeCategory category)
    {
        switch (category)
        {
            case CategoryItem.WardrobeCategory.SkinColor:
            case CategoryItem.WardrobeCategory.TopWear:
            case CategoryItem.WardrobeCategory.Accessories:
                MoveToBody();
                break;

            case CategoryItem.WardrobeCategory.EyeColor:
                MoveToEyes();
                break;

            case CategoryItem.WardrobeCategory.HairStyle:
            case CategoryItem.WardrobeCategory.HeadWear:
                MoveToHead();
                break;

            case CategoryItem.WardrobeCategory.BottomWear:
            case CategoryItem.WardrobeCategory.Shoes:
                MoveToLegs();
                break;

            // Any category without a mapping leaves the camera where it is.
            default:
                Debug.LogWarning(
                    $"No camera point assigned for category: {category}"
                );
                break;
        }
    }

    /// <summary>
    /// Ends any drag and slide so nothing carries over when the object is re-enabled; the angle is
    /// kept.
    /// </summary>
    private void OnDisable()
    {
        isDragging = false;
        orbitVelocity = 0f;
    }

    private void OnDestroy()
    {
        currentTween?.Kill();

        if (Instance == this)
        {
            Instance = null;
        }
    }
}
