/*
 * Drives a desktop camera for an XR rig from the mouse, in one of two modes. First-person mode
 * rotates the rig's headset, and third-person mode orbits a separate camera object around the rig.
 * Update reads mouse delta and scroll into one yaw/pitch pair per mode, and LateUpdate turns the
 * active pair into rotations. It smooths them with exponential factors so the motion does not
 * depend on frame rate. Awake seeds both pairs from the current transforms, and ToggleMode
 * re-seeds the newly active pair from the headset before switching cameras. In third person the
 * headset copies the orbit camera's rotation.
 */
using Fusion.XR.Shared.Rig;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Fusion.XR.Shared.Desktop
{
    [DisallowMultipleComponent]
    public class MouseCameraExtended : MonoBehaviour
    {
        public KeyCode toggleKey = KeyCode.V;
        public InputActionProperty mouseXAction;
        public InputActionProperty mouseYAction;

        [Header("Mode")]
        public CameraViewMode viewMode = CameraViewMode.FPS;
        public bool forceRotation = false;

        [Header("Rig")]
        public HardwareRig rig;

        [Header("Shared Settings")]
        public Vector2 maxMouseInput = new Vector2(10, 10);
        /// <summary>
        /// Rate used as t = 1 - exp(-rate * dt); at 30 and 60 fps (dt ≈ 0.0167), t ≈ 0.39 of the
        /// remaining rotation is covered each frame.
        /// </summary>
        public float maxHeadRotationSpeed = 30;
        public Vector2 sensitivity = new Vector2(10, 10);
        /// <summary>
        /// Pitch is clamped to [-minHeadAngle, maxHeadAngle], so minHeadAngle is a magnitude for
        /// the upward limit; with both at 65 the range is -65 to 65 degrees.
        /// </summary>
        public float maxHeadAngle = 65;
        public float minHeadAngle = 65;

        [Header("Cameras")]
        public GameObject fpsCameraObject;
        public GameObject tpsCameraObject;

        public Vector3 tpsTargetOffset = new Vector3(0f, 1.6f, 0f);
        [Header("TPS Orbit")]
        public float tpsDistance = 3.5f;
        public float tpsMinDistance = 1.4f;
        public float tpsMaxDistance = 5.5f;
        public float tpsZoomSpeed = 2f;
        [Header("TPS Smoothing")]
        public float tpsFollowLerp = 14f;
        public float tpsRotLerp = 18f;
        [Header("TPS Collision")]
        public LayerMask tpsCollisionLayers = ~0;
        public float tpsCollisionRadius = 0.25f;
        public float tpsCollisionSkin = 0.08f;
        /// <summary>
        /// When the collision cast hits, the pulled-in distance is never allowed below this value.
        /// </summary>
        public float tpsMinCollisionDistance = 0.6f;

        // TPS State
        private Transform _tpsT;
        private Transform _tpsTarget;
        private float _scrollInput;
        // FPS State
        private float _fpsYaw;
        private float _fpsPitch;
        // Shared
        private float _yaw;
        private float _pitch;
        /// <summary>
        /// Null whenever no rig is assigned or found, and every headset step then does nothing.
        /// </summary>
        private Transform Head => rig != null ? rig.headset.transform : null;

        // ─── Lifecycle ──────────────────────────────────────────

        void Awake()
        {
            // An action with no bindings gets the mouse delta binding, and is enabled so ReadValue
            // returns live values.
            if (mouseXAction.action != null)
            {
                if (mouseXAction.action.bindings.Count == 0)
                {
                    mouseXAction.action.AddBinding("<Mouse>/delta/x");
                }
                mouseXAction.action.Enable();
            }

            if (mouseYAction.action != null)
            {
                if (mouseYAction.action.bindings.Count == 0)
                {
                    mouseYAction.action.AddBinding("<Mouse>/delta/y");
                }
                mouseYAction.action.Enable();
            }

            if (rig == null)
                rig = GetComponentInParent<HardwareRig>();

            if (tpsCameraObject != null)
                _tpsT = tpsCameraObject.transform;

            // Without a rig, the orbit centres on this component's own transform.
            _tpsTarget = rig != null ? rig.transform : transform;

            if (Head != null)
            {
                Vector3 euler = Head.eulerAngles;
                _fpsYaw = euler.y;
                // eulerAngles reports 0..360, so looking up 20 degrees reads as 340; normalizing
                // gives -20, which the clamp keeps, whereas 340 would clamp to 65.
                _fpsPitch = Mathf.Clamp(NormalizeAngle(euler.x),
                    -minHeadAngle, maxHeadAngle);
            }

            if (_tpsT != null)
            {
                Vector3 euler = _tpsT.eulerAngles;
                _yaw = euler.y;
                _pitch = Mathf.Clamp(NormalizeAngle(euler.x),
                    -minHeadAngle, maxHeadAngle);
            }

            // Activates the camera object for the starting mode and starts the rig's fade.
            ApplyViewMode();
        }

        void OnEnable()
        {
            // With no manager the toggle action is never subscribed, though ToggleMode can still
            // be called directly.
            if (GlobalGameManager.Instance == null)
                return;

            GlobalGameManager.Instance.InputActionManager.GlobalInputAction(PlatformController.Desktop);
            GlobalGameManager.Instance.InputActionManager.ToggleCameraViewAction.performed += OnToggleCameraView;
        }
        void OnDisable()
        {
            if (GlobalGameManager.Instance == null)
                return;
            GlobalGameManager.Instance.InputActionManager.ToggleCameraViewAction.performed -= OnToggleCameraView;
        }
        public void OnToggleCameraView(InputAction.CallbackContext context)
        {
            // Ignores the toggle key while chat text is being typed.
            if (NetworkChatUI.Instance != null && NetworkChatUI.Instance.IsChatInputFocused)
                return;
            ToggleMode();
        }

        void Update()
        {
            ReadInput();
        }

        void LateUpdate()
        {
            ApplyCamera();
        }

        // ─── Input ──────────────────────────────────────────────

        void ReadInput()
        {
            if (UnityEngine.InputSystem.Mouse.current == null)
                return;

            // Rotation happens only while the right button is held, unless forceRotation is set.
            bool rotate = forceRotation
                || UnityEngine.InputSystem.Mouse.current.rightButton.isPressed;

            _scrollInput = UnityEngine.InputSystem.Mouse.current.scroll.ReadValue().y;

            // Each scroll event moves the distance by a fixed step using only its sign; from 3.5,
            // scrolling up gives 1.5, and the next step gives -0.5, which clamps to 1.4.
            if (viewMode == CameraViewMode.TPS
                && Mathf.Abs(_scrollInput) > 0.01f)
            {
                tpsDistance -= Mathf.Sign(_scrollInput) * tpsZoomSpeed;
                tpsDistance = Mathf.Clamp(tpsDistance,
                    tpsMinDistance, tpsMaxDistance);
            }

            // Zoom is handled above, so it still works when rotation is off.
            if (!rotate)
                return;

            float mX = mouseXAction.action.ReadValue<float>() * sensitivity.x;
            float mY = mouseYAction.action.ReadValue<float>() * sensitivity.y;

            mX = Mathf.Clamp(mX, -maxMouseInput.x, maxMouseInput.x);
            mY = Mathf.Clamp(mY, -maxMouseInput.y, maxMouseInput.y);

            if (viewMode == CameraViewMode.FPS)
            {
                _fpsYaw += mX;
                // Subtracted because moving the mouse up gives positive Y while positive pitch
                // tilts the view down.
                _fpsPitch -= mY;
                _fpsPitch = Mathf.Clamp(_fpsPitch, -minHeadAngle, maxHeadAngle);
            }
            else
            {
                _yaw += mX;
                _pitch -= mY;
                _pitch = Mathf.Clamp(_pitch, -minHeadAngle, maxHeadAngle);
            }
        }

        // ─── Apply ──────────────────────────────────────────────

        void ApplyCamera()
        {
            if (viewMode == CameraViewMode.FPS)
                ApplyFPSCamera();
            else
                ApplyTPSCamera();
        }

        void ApplyFPSCamera()
        {
            if (Head == null)
                return;

            Quaternion q = Quaternion.Euler(_fpsPitch, _fpsYaw, 0f);

            // Exponential smoothing toward the target rotation, so the result does not depend on
            // frame rate.
            float t = 1f - Mathf.Exp(-maxHeadRotationSpeed * Time.deltaTime);
            Head.rotation = Quaternion.Slerp(Head.rotation, q, t);
        }

        void ApplyTPSCamera()
        {
            if (_tpsT == null || _tpsTarget == null)
                return;

            Quaternion yawRot = Quaternion.Euler(0f, _yaw, 0f);
            Quaternion pitchRot = Quaternion.Euler(_pitch, 0f, 0f);
            // Pitch is applied in the yawed frame, so tilting never adds roll.
            Quaternion orbitRot = yawRot * pitchRot;

            Vector3 focus = _tpsTarget.position + tpsTargetOffset;
            // The camera sits behind the focus along the orbit's forward; with yaw and pitch 0 and
            // the default offset, it lands at the target plus (0, 1.6, -3.5).
            Vector3 desiredPos = focus - (orbitRot * Vector3.forward) * tpsDistance;

            Vector3 dir = desiredPos - focus;
            float dist = dir.magnitude;
            // If the camera would sit on the focus, the cast falls back to the camera's current
            // backward direction.
            Vector3 dirN = dist > 0.0001f ? dir / dist : -_tpsT.forward;

            if (Physics.SphereCast(focus, tpsCollisionRadius, dirN,
                out RaycastHit hit, dist, tpsCollisionLayers,
                QueryTriggerInteraction.Ignore))
            {
                // The camera is pulled in by the skin before the hit; a hit at 1.0 gives 0.92,
                // while a hit at 0.5 gives 0.42, which is raised to 0.6 and so takes precedence
                // over the hit.
                float safeDist = Mathf.Max(
                    hit.distance - tpsCollisionSkin,
                    tpsMinCollisionDistance);
                desiredPos = focus + dirN * safeDist;
            }

            float posT = 1f - Mathf.Exp(-tpsFollowLerp * Time.deltaTime);
            float rotT = 1f - Mathf.Exp(-tpsRotLerp * Time.deltaTime);

            _tpsT.position = Vector3.Lerp(_tpsT.position, desiredPos, posT);
            _tpsT.rotation = Quaternion.Slerp(_tpsT.rotation, orbitRot, rotT);

            // Keeps the rig's head facing where the orbit camera looks, which also lets SyncAngles
            // continue from this view on switching back to FPS.
            if (Head != null)
                Head.rotation = _tpsT.rotation;
        }

        // ─── Toggle ─────────────────────────────────────────────

        void ApplyViewMode()
        {
            // Only the camera object matching the current mode stays active.
            if (fpsCameraObject != null)
                fpsCameraObject.SetActive(viewMode == CameraViewMode.FPS);

            if (tpsCameraObject != null)
                tpsCameraObject.SetActive(viewMode == CameraViewMode.TPS);

            if (rig != null)
            {
                StartCoroutine(rig.FadedCameraViewSwitch());
            }

            if (BillboardUI.Instance != null)
                BillboardUI.Instance.SetTarget();
        }

        public void ToggleMode()
        {
            // Flipped before SyncAngles, so the sync writes into the pair for the mode being
            // entered.
            viewMode = viewMode == CameraViewMode.FPS
                        ? CameraViewMode.TPS
                        : CameraViewMode.FPS;

            SyncAngles();
            ApplyViewMode();

            if (RigBridgeController.Instance != null)
            {
                // Re-points the user avatar's IK rig at this object after each switch.
                var animProps = RigBridgeController.Instance.UserPrefabObj
                    .GetComponentInChildren<CharacterAnimationPropertyController>();

                if (animProps != null)
                    animProps.SetIKRig(gameObject);
            }
        }

        void SyncAngles()
        {
            if (Head == null)
                return;

            Vector3 euler = Head.eulerAngles;

            // Seeds the pair for the new mode from the headset, so the new view starts where the
            // old one was looking.
            if (viewMode == CameraViewMode.FPS)
            {
                _fpsYaw = euler.y;
                _fpsPitch = Mathf.Clamp(NormalizeAngle(euler.x),
                    -minHeadAngle, maxHeadAngle);
            }
            else
            {
                _yaw = euler.y;
                _pitch = Mathf.Clamp(NormalizeAngle(euler.x),
                    -minHeadAngle, maxHeadAngle);
            }
        }

        /// <summary>
        /// Wraps into [-180, 180]; for example, 350 becomes -10 and -200 becomes 160.
        /// </summary>
        float NormalizeAngle(float angle)
        {
            while (angle > 180f) angle -= 360f;
            while (angle < -180f) angle += 360f;
            return angle;
        }
    }
}
