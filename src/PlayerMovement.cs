/*
 * Drives a kinematic character from input events and camera values: handlers registered in Start
 * react to button and movement events by changing crouch, sprint, roll and prone state, the ground
 * speed, and two modes that pick the frame used for movement and facing. Each frame Update turns
 * the current 2D input into a world move vector and a look vector. The motor then calls back into
 * UpdateRotation, UpdateVelocity and AfterCharacterUpdate, which steer toward those vectors, apply
 * grounded or air physics, resolve jump requests and grace timers, and finish uncrouching once the
 * full capsule fits. Handlers and motor callbacks share the saved forward rotation and direction,
 * the mode fields and the jump and crouch flags.
 */
using System.Collections.Generic;
using UnityEngine;
using KinematicCharacterController;
using UnityAtoms.BaseAtoms;

/// <summary>
/// Implements the motor's callback interface; Start must run before the motor can call any of the
/// interface methods below.
/// </summary>
public class PlayerMovement : MonoBehaviour, ICharacterController
{
    /// <summary>
    /// Assigned elsewhere; Start hands this component to it as its controller.
    /// </summary>
    public KinematicCharacterMotor Motor;

    [Header("State Machine")] public LocomotionFSM FSM;

    [Header("Input")] public PlayerInputSO Input;
    /// <summary>
    /// Read for the facing target in TowardsCamera mode and for every facing test, while the move
    /// frame is computed from CameraRotation instead.
    /// </summary>
    public Vector3Variable CameraPlanarDirection;
    public QuaternionVariable CameraRotation;
    
    [Header("Grounded Movement Stats")]
    public FloatVariable CurrentRealSpeed;
    /// <summary>
    /// Target ground speed that UpdateVelocity multiplies the input by; the crouch, sprint, roll
    /// and release handlers overwrite it with one of the max values below.
    /// </summary>
    public FloatReference CurrentStableMoveSpeed;
    public FloatReference MaxStableCrouchSpeed;
    public FloatReference MaxStableWalkSpeed;
    public FloatReference MaxStableRunSpeed;
    public FloatReference MaxStableSprintSpeed;
    public FloatReference MaxStableRollSpeed;
    public BoolVariable IsSprinting;
    /// <summary>
    /// Rate constants for exponential smoothing: each motor step closes 1 - e^(-rate * deltaTime)
    /// of the remaining gap.
    /// </summary>
    public float StableMovementSharpness = 15f;
    public float OrientationSharpness = 10f;
    /// <summary>
    /// Chooses the frame that rotates raw input into world space in SetInternalInputVariables.
    /// </summary>
    public MoveDirectionMethod MoveDirectionMethod = MoveDirectionMethod.TowardsCharacterForward;
    /// <summary>
    /// Chooses where _lookInputVector points; UpdateRotation turns the character toward it.
    /// </summary>
    public OrientationMethod OrientationMethod = OrientationMethod.TowardsCamera;

    [Header("Airborne Movement Stats")]
    public float AirAccelerationSpeed = 15f;
    public float MaxAirMoveSpeed = 15f;
    public float Drag = 0.1f;
    public float JumpUpSpeed = 10f;
    public float JumpScalableForwardSpeed = 10f;
    [Header("Experimental Movement Variables")]
    public float IsFacingCharacterThreshold = -0.1f;
    public CameraState CurrentCameraState;

    [Header("Jumping")]
    public bool AllowJumpingWhenSliding = false;
    /// <summary>
    /// Jump timing windows in seconds; at 0 a jump request lives for one motor step and a jump from
    /// a ledge needs ground in that same step.
    /// </summary>
    public float JumpPreGroundingGraceTime = 0f;
    public float JumpPostGroundingGraceTime = 0f;

    [Header("Animation")]
    public AnimationVariablesSO AnimationVariables;

    [Header("Crouching")]
    public float CrouchedCapsuleHeight = 1f;
    
    [Header("Misc")]
    public List<Collider> IgnoredColliders = new List<Collider>();
    /// <summary>
    /// Added every airborne motor step, scaled by deltaTime.
    /// </summary>
    public Vector3 Gravity = new Vector3(0, -30f, 0);


    /// <summary>
    /// World-space move direction, length 0 to 1, rebuilt every Update and read by the motor
    /// callbacks.
    /// </summary>
    private Vector3 _moveInputVector;
    /// <summary>
    /// Set on the first movement event and cleared only when the whole 2D input returns to zero.
    /// </summary>
    private bool isMoving;
    private bool _jumpRequested = false;
    private bool _jumpConsumed = false;
    private bool _jumpedThisFrame = false;
    /// <summary>
    /// Starts at infinity so no stale request counts as recent before the first press.
    /// </summary>
    private float _timeSinceJumpRequested = Mathf.Infinity;
    private float _timeSinceLastAbleToJump = 0f;
    private Vector3 _lookInputVector;
    /// <summary>
    /// The saved rotation sets the move frame in TowardsSavedForward mode and the saved direction
    /// sets the facing in that mode; handlers update them separately, so they can point different
    /// ways.
    /// </summary>
    private Quaternion savedForwardRotation;
    private Vector3 savedForwardDirection;
    private bool _shouldBeCrouching = false;
    private bool _isCrouching = false;
    /// <summary>
    /// Extra velocity added once in UpdateVelocity and then zeroed.
    /// </summary>
    private Vector3 _internalVelocityAdd = Vector3.zero;
    /// <summary>
    /// Scratch buffer for the uncrouch overlap test; only whether the count is above zero is used.
    /// </summary>
    private Collider[] _probedColliders = new Collider[8];

    /// <summary>
    /// Packs the standing capsule: x is radius, y is height, z is the center's y offset, restored
    /// in AfterCharacterUpdate.
    /// </summary>
    private Vector3 defaultColliderValues;

    void Start()
    {
        // Assign the characterController to the motor
        Motor.CharacterController = this;
        // The state machine starts in the States asset's Idle, at walk speed and not moving.
        FSM = new LocomotionFSM();
        // Enter is called here by hand before the first ExecuteCurrentState in Update.
        FSM.CurrentState = PlayerLocomotionStatesSO.GetLocomotionStates().Idle;
        FSM.CurrentState.Enter();
        // Recorded before any crouch shrinks the capsule, so these are the standing dimensions.
        CapsuleCollider motorCapsule = Motor.Capsule;
        defaultColliderValues.x = motorCapsule.radius;
        defaultColliderValues.y = motorCapsule.height;
        defaultColliderValues.z = motorCapsule.center.y;

        // Gives the saved move frame a camera-based value before any input sets it;
        // savedForwardDirection stays zero, which yields no facing target until a handler fills
        // it.
        savedForwardRotation = GetCameraPlanarRotation();

        // Each Register here is paired with an Unregister in OnDestroy; adding a handler means
        // adding both.
        Input.JumpInputStarted.Register(JumpInputStarted);
        Input.JumpInputCancelled.Register(JumpInputCancelled);
        Input.LeftShiftInputStarted.Register(LeftShiftButtonDown);
        Input.LeftShiftInputCancelled.Register(LeftShiftButtonUp);
        Input.LeftCtrlInputStarted.Register(LeftCtrlButtonDown);
        Input.LeftCtrlInputCancelled.Register(LeftCtrlButtonUp);
        Input.MovementInputCancelled.Register(MovementInputCancelled);
        Input.MovementInputStarted.Register(MovementInputStarted);
        Input.LeftMouseButtonStarted.Register(LeftMouseButtonDown);
        Input.LeftMouseButtonCancelled.Register(LeftMouseButtonUp);
        Input.RightMouseButtonStarted.Register(RightMouseButtonDown);
        Input.RightMouseButtonCancelled.Register(RightMouseButtonUp);
        Input.LeftAltInputStarted.Register(LeftAltButtonDown);
        Input.LeftAltInputCancelled.Register(LeftAltButtonUp);
        // Reacting to the variable's Changed event means a roll started by any writer, including
        // JumpInputStarted, runs UpdateIsRollingVariable.
        AnimationVariables.IsRollingVariable.Changed.Register(UpdateIsRollingVariable);
        AnimationVariables.IsProneVariable.Changed.Register(UpdateIsProneVariable);
    }

    private void OnDestroy()
    {
        // The input and animation assets outlive the player, so their listeners go with it.
        Input.JumpInputStarted.Unregister(JumpInputStarted);
        Input.JumpInputCancelled.Unregister(JumpInputCancelled);
        Input.LeftShiftInputStarted.Unregister(LeftShiftButtonDown);
        Input.LeftShiftInputCancelled.Unregister(LeftShiftButtonUp);
        Input.LeftCtrlInputStarted.Unregister(LeftCtrlButtonDown);
        Input.LeftCtrlInputCancelled.Unregister(LeftCtrlButtonUp);
        Input.MovementInputCancelled.Unregister(MovementInputCancelled);
        Input.MovementInputStarted.Unregister(MovementInputStarted);
        Input.LeftMouseButtonStarted.Unregister(LeftMouseButtonDown);
        Input.LeftMouseButtonCancelled.Unregister(LeftMouseButtonUp);
        Input.RightMouseButtonStarted.Unregister(RightMouseButtonDown);
        Input.RightMouseButtonCancelled.Unregister(RightMouseButtonUp);
        Input.LeftAltInputStarted.Unregister(LeftAltButtonDown);
        Input.LeftAltInputCancelled.Unregister(LeftAltButtonUp);
        AnimationVariables.IsRollingVariable.Changed.Unregister(UpdateIsRollingVariable);
        AnimationVariables.IsProneVariable.Changed.Unregister(UpdateIsProneVariable);
    }

    void Update()
    {
        // Builds the move and look vectors before the state machine runs, so both see this frame's
        // input.
        SetInternalInputVariables();
        FSM.ExecuteCurrentState(Time.deltaTime);
    }

    private void RightMouseButtonDown()
    {
        // While the left button holds a locked heading, right-click changes nothing.
        if (!Input.LeftMouseButtonDownVariable.Value)
        {
            // Need to see if character was sprinting at the moment right-click is pressed
            if (IsSprinting.Value)
            {
                MoveDirectionMethod = MoveDirectionMethod.TowardsCameraForward;
                // When the camera faces the character's front, the sprint ends and the body snaps
                // to the camera heading; otherwise the sprint continues and the body keeps facing
                // its movement.
                if (IsCameraFacingCharacter())
                {
                    StopSprint();
                    // The second argument snaps the rotation instead of turning gradually through
                    // UpdateRotation.
                    Motor.SetRotation(GetCameraPlanarRotation(), true);
                    OrientationMethod = OrientationMethod.TowardsCamera;
                    AnimationVariables.IsFacingMovementDirection.SetValue(false);
                }
                else
                {
                    OrientationMethod = OrientationMethod.TowardsMovement;
                }
            }
            else
            {
                MoveDirectionMethod = MoveDirectionMethod.TowardsCameraForward;
                // A roll keeps its own facing, so only the move frame switches to the camera
                // during it.
                if (!AnimationVariables.IsRollingVariable.Value)
                {
                    Motor.SetRotation(GetCameraPlanarRotation(), true);
                    OrientationMethod = OrientationMethod.TowardsCamera;
                    AnimationVariables.IsFacingMovementDirection.SetValue(false);
                }
            }
        }
    }

    private void RightMouseButtonUp()
    {
        // Captures the camera heading at release so later movement keeps that frame rather than
        // following the camera.
        if (!Input.LeftMouseButtonDownVariable.Value)
        {
            savedForwardDirection = CameraPlanarDirection.Value;
            savedForwardRotation = GetCameraPlanarRotation();
            if (!IsSprinting.Value)
            {
                MoveDirectionMethod = MoveDirectionMethod.TowardsCameraForward;
            }
            else
            {
                // A running sprint keeps heading the way the camera looked at release.
                MoveDirectionMethod = MoveDirectionMethod.TowardsSavedForward;
            }
        }
    }

    private void LeftMouseButtonDown()
    {
        // Locks movement and facing to one heading while the left button is held, unless
        // right-click or a sprint already owns orientation.
        if (!Input.RightMouseButtonDownVariable.Value && !IsSprinting.Value)
        {
            // Turn off the auto-orientation
            if (AnimationVariables.IsFacingMovementDirection.Value)
            {
                // If the body was auto-facing its movement, the camera heading becomes the lock;
                // otherwise the body's own current heading does.
                savedForwardDirection = CameraPlanarDirection.Value;
                savedForwardRotation = GetCameraPlanarRotation();
                AnimationVariables.IsFacingMovementDirection.SetValue(false);
            }
            else
            {
                savedForwardDirection = transform.forward;
                savedForwardRotation = transform.rotation;
            }
            MoveDirectionMethod = MoveDirectionMethod.TowardsSavedForward;
            OrientationMethod = OrientationMethod.TowardsSavedForward;
        }
    }

    private void LeftMouseButtonUp()
    {
        if (!Input.RightMouseButtonDownVariable.Value)
        {
            // Leaves movement in the saved frame so the locked heading carries on after release.
            MoveDirectionMethod = MoveDirectionMethod.TowardsSavedForward;
        }
    }

    private void LeftShiftButtonDown()
    {
        // Sprint cannot start from a crouch, and a repeat press during a sprint is ignored.
        if (IsSprinting.Value || _isCrouching)
            return;
        StartSprint();
    }

    private void LeftShiftButtonUp()
    {
        
    }

    private void LeftCtrlButtonDown()
    {
        // Records intent only; standing back up is decided in AfterCharacterUpdate, which needs
        // this false.
        _shouldBeCrouching = true;
        // Crouching out of a sprint first ends the sprint, then picks a facing based on where the
        // camera looks.
        if (IsSprinting.Value)
        {
            StopSprint();
            if (IsCameraFacingCharacter())
            {
                if (!isMoving)
                {
                    AnimationVariables.IsFacingMovementDirection.SetValue(true);
                    CurrentCameraState = CameraState.FacingCharacter;
                }
                OrientationMethod = OrientationMethod.TowardsMovement;
            }
            else
            {
                if (!Input.RightMouseButtonDownVariable.Value)
                {
                    AnimationVariables.IsFacingMovementDirection.SetValue(false);
                    savedForwardDirection = CameraPlanarDirection.Value;
                    // Direction comes from the camera but rotation from the body, so movement
                    // follows the camera while the body holds its current heading.
                    savedForwardRotation = transform.rotation;
                    MoveDirectionMethod = MoveDirectionMethod.TowardsCameraForward;
                    OrientationMethod = OrientationMethod.TowardsSavedForward;
                }
            }
        }

        // Shrinks the capsule and sets crouch speed once; a repeated press only re-sets the
        // animation flag.
        if (!_isCrouching)
        {
            _isCrouching = true;
            // Center at half the height keeps the capsule's base where it was: with a height of 1
            // the center is 0.5 and the capsule spans 0 to 1.
            Motor.SetCapsuleDimensions(0.5f, CrouchedCapsuleHeight, CrouchedCapsuleHeight * 0.5f);
            CurrentStableMoveSpeed.Value = MaxStableCrouchSpeed.Value;
        }

        AnimationVariables.IsCrouchingVariable.SetValue(true);
    }

    private void LeftCtrlButtonUp()
    {
        // Speed returns to run at once, though the capsule may stay crouched until there is room
        // to stand; a roll keeps its roll speed.
        if (!AnimationVariables.IsRollingVariable.Value)
        {
            CurrentStableMoveSpeed.Value = MaxStableRunSpeed.Value;
        }
        _shouldBeCrouching = false;
        // A moving character not auto-facing its movement takes the camera heading as its new
        // lock; a still one locks to its own current heading.
        if (isMoving)
        {
            if (!AnimationVariables.IsFacingMovementDirection.Value)
            {
                savedForwardDirection = CameraPlanarDirection.Value;
                savedForwardRotation = GetCameraPlanarRotation();
                MoveDirectionMethod = MoveDirectionMethod.TowardsSavedForward;
                OrientationMethod = OrientationMethod.TowardsSavedForward;
            }
        }
        else
        {
            savedForwardDirection = transform.forward;
            savedForwardRotation = transform.rotation;
            MoveDirectionMethod = MoveDirectionMethod.TowardsSavedForward;
            OrientationMethod = OrientationMethod.TowardsSavedForward;
            AnimationVariables.IsFacingMovementDirection.SetValue(false);
        }
    }
    
    private void MovementInputStarted()
    {
        // Acts only on the change from still to moving, so further movement events while moving
        // change nothing.
        if (!isMoving)
        {
            isMoving = true;
            if (!Input.RightMouseButtonDownVariable.Value){
                if (AnimationVariables.IsFacingMovementDirection.Value)
                {
                    // An auto-facing character keeps doing so while rolling or while the camera
                    // looks at its front; otherwise it switches to the camera heading.
                    if (!AnimationVariables.IsRollingVariable.Value && !IsCameraFacingCharacter())
                    {
                        savedForwardDirection = CameraPlanarDirection.Value;
                        savedForwardRotation = GetCameraPlanarRotation();
                        MoveDirectionMethod = MoveDirectionMethod.TowardsSavedForward;
                        OrientationMethod = OrientationMethod.TowardsSavedForward;
                        AnimationVariables.IsFacingMovementDirection.SetValue(false);
                    }
                }
                else
                {
                    // Walking/Running/ Sprinting
                    savedForwardDirection = CameraPlanarDirection.Value;
                    savedForwardRotation = GetCameraPlanarRotation();
                    MoveDirectionMethod = MoveDirectionMethod.TowardsSavedForward;
                    OrientationMethod = OrientationMethod.TowardsSavedForward;
                }
            }
        }
    }

    private void MovementInputCancelled()
    {
        // Cancellation of one key can leave another still held, so the stop logic runs only once
        // the whole input is zero.
        if (Input.FlatMovementVariable.Value == Vector2.zero)
        {
            if (Input.RightMouseButtonDownVariable.Value)
            {
                OrientationMethod = OrientationMethod.TowardsCamera;
            }
            isMoving = false;
            // With the camera at the character's front the body keeps facing its movement;
            // otherwise that flag is cleared.
            if (!IsCameraFacingCharacter())
            {
                AnimationVariables.IsFacingMovementDirection.SetValue(false);
            }

            if (IsSprinting.Value)
            {
                StopSprint();
                if (!IsCameraFacingCharacter())
                {
                    savedForwardDirection = CameraPlanarDirection.Value;
                    savedForwardRotation = GetCameraPlanarRotation();
                    MoveDirectionMethod = MoveDirectionMethod.TowardsCameraForward;
                    OrientationMethod = OrientationMethod.TowardsCamera;
                }
            }
        }
    }

    private void LeftAltButtonDown()
    {
        // Each press toggles prone; UpdateIsProneVariable receives the change through the Changed
        // event.
        AnimationVariables.IsProneVariable.SetValue(!AnimationVariables.IsProneVariable.Value);
        if (AnimationVariables.IsProneVariable.Value)
        {
            OrientationMethod = OrientationMethod.TowardsMovement;
        }
    }

    private void LeftAltButtonUp()
    {
        
    }

    private void StartSprint()
    {
        // Sprint only starts while moving; a press from standing still is dropped, not queued.
        if(!isMoving)
            return;
        IsSprinting.SetValue(true);
        AnimationVariables.IsFacingMovementDirection.SetValue(true);
        // Sprint speed, movement facing and the saved move frame are set together, so movement
        // follows the camera heading taken at the start.
        CurrentStableMoveSpeed.Value = MaxStableSprintSpeed.Value;
        OrientationMethod = OrientationMethod.TowardsMovement;
        if (!Input.RightMouseButtonDownVariable.Value)
        {
            if (AnimationVariables.IsFacingMovementDirection.Value){
                savedForwardRotation = GetCameraPlanarRotation();
            }
            else
            {
                savedForwardRotation = GetCameraPlanarRotation();
            }
            MoveDirectionMethod = MoveDirectionMethod.TowardsSavedForward;
        }
    }

    private void StopSprint()
    {
        IsSprinting.SetValue(false);
        // A running roll keeps its roll speed; the run speed is restored when the roll ends.
        if (!AnimationVariables.IsRollingVariable.Value)
        {
            CurrentStableMoveSpeed.Value = MaxStableRunSpeed.Value;
        }

        // With either mouse button held, that button's handler owns the move and facing modes, so
        // only the speed and sprint flag change here.
        if (!Input.LeftMouseButtonDownVariable.Value && !Input.RightMouseButtonDownVariable.Value)
        {
            savedForwardDirection = transform.forward;
            // When stopped, the camera heading becomes the saved frame; when moving, the camera's
            // frame drives movement while the body keeps its saved facing, unless the camera faces
            // the character.
            if (!isMoving)
            {
                savedForwardDirection = CameraPlanarDirection.Value;
                savedForwardRotation = GetCameraPlanarRotation();
                if (!IsCameraFacingCharacter())
                {
                    MoveDirectionMethod = MoveDirectionMethod.TowardsSavedForward;
                    OrientationMethod = OrientationMethod.TowardsMovement;
                }
            }
            else if (!IsCameraFacingCharacter())
            {
                MoveDirectionMethod = MoveDirectionMethod.TowardsCameraForward;
                OrientationMethod = OrientationMethod.TowardsSavedForward;
            }
        }
    }

    private void JumpInputStarted()
    {
        // Crouch plus jump becomes a roll while moving and a normal jump request while still.
        if (_isCrouching)
        {
            if (isMoving)
            {
                // Setting this raises the Changed event, so UpdateIsRollingVariable applies roll
                // speed and facing.
                AnimationVariables.IsRollingVariable.SetValue(true);
            }
            else
            {
                _jumpRequested = true;
                _timeSinceJumpRequested = 0f;
            }
        }
        else
        {
            // Jumping from a standing roll ends the roll first; the jump request then stops the
            // roll-end handler from overwriting speed.
            if (AnimationVariables.IsRollingVariable.Value)
            {
                AnimationVariables.IsRollingVariable.SetValue(false);
            }
            _jumpRequested = true;
            _timeSinceJumpRequested = 0f;
        }
    }

    private void JumpInputCancelled()
    {
        // Releasing early drops a jump that has not been consumed by UpdateVelocity yet.
        _jumpRequested = false;
    }

    private void UpdateIsRollingVariable(bool value)
    {
        // Roll start moves in the camera frame at roll speed with the body facing the movement.
        if (value)
        {
            MoveDirectionMethod = MoveDirectionMethod.TowardsCameraForward;
            OrientationMethod = OrientationMethod.TowardsMovement;
            AnimationVariables.IsFacingMovementDirection.SetValue(true);
            CurrentStableMoveSpeed.Value = MaxStableRollSpeed.Value;
        }
        else
        {
            // At roll end, the body returns to camera facing unless the camera looks at its front.
            if (!IsCameraFacingCharacter())
            {
                MoveDirectionMethod = MoveDirectionMethod.TowardsCameraForward;
                OrientationMethod = OrientationMethod.TowardsCamera;
                AnimationVariables.IsFacingMovementDirection.SetValue(false);
            }

            // A pending jump keeps the current speed instead of dropping to run speed.
            if (!_jumpRequested)
            {
                CurrentStableMoveSpeed.Value = MaxStableRunSpeed.Value;
            }
        }
    }

    private void UpdateIsProneVariable(bool value)
    {
        
    }

    Quaternion GetCameraPlanarRotation()
    {
        // Camera forward flattened onto the plane normal to the character's up; when the camera
        // looks straight along up, that is zero and the camera's up is flattened instead.
        Vector3 camPlanarDirection =
            Vector3.ProjectOnPlane(CameraRotation.Value * Vector3.forward, Motor.CharacterUp).normalized;
        if (camPlanarDirection.sqrMagnitude == 0f)
        {
            camPlanarDirection = Vector3.ProjectOnPlane(CameraRotation.Value * Vector3.up, Motor.CharacterUp).normalized;
        }
        return Quaternion.LookRotation(camPlanarDirection, Motor.CharacterUp);
    }

    void SetInternalInputVariables()
    {
        // Maps input x to world x and input y to world z, capped at length 1: a diagonal (1, 1) of
        // length 1.414 becomes about (0.707, 0, 0.707).
        Vector3 movementInput = Vector3.ClampMagnitude(new Vector3(Input.FlatMovementVariable.Value.x, 0f, Input.FlatMovementVariable.Value.y), 1f);

        // Same flattening as GetCameraPlanarRotation, done inline.
        Vector3 camPlanarDirection =
            Vector3.ProjectOnPlane(CameraRotation.Value * Vector3.forward, Motor.CharacterUp).normalized;
        if (camPlanarDirection.sqrMagnitude == 0f)
        {
            camPlanarDirection = Vector3.ProjectOnPlane(CameraRotation.Value * Vector3.up, Motor.CharacterUp).normalized;
        }
        Quaternion cameraPlanarRotation = Quaternion.LookRotation(camPlanarDirection, Motor.CharacterUp);

        switch (MoveDirectionMethod)
        {
            case MoveDirectionMethod.TowardsCharacterForward:
                _moveInputVector = transform.rotation * movementInput;
                break;
            case MoveDirectionMethod.TowardsCameraForward:
                _moveInputVector = cameraPlanarRotation * movementInput;
                break;
            case MoveDirectionMethod.TowardsSavedForward:
                _moveInputVector = savedForwardRotation * movementInput;
                break;
        }

        // In TowardsMovement, zero input yields a zero look vector, which UpdateRotation skips, so
        // the body holds its heading while still.
        switch (OrientationMethod)
        {
            case OrientationMethod.TowardsCamera:
                _lookInputVector = CameraPlanarDirection.Value;
                break;
            case OrientationMethod.TowardsMovement:
                _lookInputVector = _moveInputVector.normalized;
                break;
            case OrientationMethod.TowardsSavedForward:
                _lookInputVector = savedForwardDirection.normalized;
                break;
        }
    }

    private bool IsCameraFacingCharacter()
    {
        // Example: camera looking at the character's front gives a dot of -1, below -0.1, so true;
        // camera behind gives 1 and camera to the side gives 0, both false.
        float cameraForwardDotCurrentRotation = Vector3.Dot(CameraPlanarDirection.Value, transform.forward);
        return cameraForwardDotCurrentRotation < IsFacingCharacterThreshold;
    }

    //Character Controller Interface Methods

    public void UpdateRotation(ref Quaternion currentRotation, float deltaTime)
    {
        // A zero look vector or zero sharpness leaves the rotation unchanged.
        if (_lookInputVector.sqrMagnitude > 0f && OrientationSharpness > 0f)
        {
            // Smoothly interpolate from current to target look direction
            Vector3 smoothedLookInputDirection = Vector3.Slerp(Motor.CharacterForward, _lookInputVector,
                1 - Mathf.Exp(-OrientationSharpness * deltaTime)).normalized;

            // Set the current rotation (which will be used by the KinematicCharacterMotor)
            currentRotation = Quaternion.LookRotation(smoothedLookInputDirection, Motor.CharacterUp);
        }
    }

    /// <summary>
    /// Called by the motor each step; grounded movement smooths toward a slope-aligned target,
    /// airborne movement adds capped acceleration, gravity and drag, then jumps and one-shot
    /// velocity apply to either.
    /// </summary>
    public void UpdateVelocity(ref Vector3 currentVelocity, float deltaTime)
    {
        // Stable ground: keep the current speed, realign it to the slope, then ease toward the
        // target velocity.
        if (Motor.GroundingStatus.IsStableOnGround)
        { 
            // Reorient source velocity on current ground slope (this is because we don't want our smoothing to cause any velocity loss in slopes)
            float currentVelocityMagnitude = currentVelocity.magnitude;
            Vector3 effectiveGroundNormal = Motor.GroundingStatus.GroundNormal;
            // When snapping is prevented at a ledge, velocity pointing away from the ground point
            // uses the outer normal and velocity toward it uses the inner normal.
            if (currentVelocityMagnitude > 0f && Motor.GroundingStatus.SnappingPrevented)
            {
                // Take the normal from where we're coming from
                Vector3 groundPointToCharacter = Motor.TransientPosition - Motor.GroundingStatus.GroundPoint;
                if (Vector3.Dot(currentVelocity, groundPointToCharacter) >= 0f)
                {
                    effectiveGroundNormal = Motor.GroundingStatus.OuterGroundNormal;
                }
                else
                {
                    effectiveGroundNormal = Motor.GroundingStatus.InnerGroundNormal;
                }
            }

            // Reorient velocity on slope
            currentVelocity = Motor.GetDirectionTangentToSurface(currentVelocity, effectiveGroundNormal) *
                              currentVelocityMagnitude;

            // Calculate target velocity
            Vector3 inputRight = Vector3.Cross(_moveInputVector, Motor.CharacterUp);
            // Crossing the ground normal with the input's right axis gives a direction along the
            // slope with the input's length, so slopes don't shorten the target.
            Vector3 reorientedInput = Vector3.Cross(effectiveGroundNormal, inputRight).normalized *
                                      _moveInputVector.magnitude;
            // Example: with sharpness 15 and a 0.02 s step, the lerp covers 1 - e^-0.3, about 26%
            // of the gap each step.
            Vector3 targetMovementVelocity = reorientedInput * CurrentStableMoveSpeed.Value;

            // Smooth movement Velocity
            currentVelocity = Vector3.Lerp(currentVelocity, targetMovementVelocity,
                1 - Mathf.Exp(-StableMovementSharpness * deltaTime));
        }
        // Air movement
        else
        {
            // Add move input
            if (_moveInputVector.sqrMagnitude > 0f)
            {
                // Air input is applied as acceleration, not a target speed.
                Vector3 addedVelocity = _moveInputVector * AirAccelerationSpeed * deltaTime;

                Vector3 currentVelocityOnInputsPlane = Vector3.ProjectOnPlane(currentVelocity, Motor.CharacterUp);

                // Limit air velocity from inputs
                if (currentVelocityOnInputsPlane.magnitude < MaxAirMoveSpeed)
                {
                    // clamp addedVel to make total vel not exceed max vel on inputs plane
                    Vector3 newTotal = Vector3.ClampMagnitude(currentVelocityOnInputsPlane + addedVelocity, MaxAirMoveSpeed);
                    // Example: planar speed 12, added 5 the same way, max 15: the total 17 is
                    // capped to 15, so only 3 is added.
                    addedVelocity = newTotal - currentVelocityOnInputsPlane;
                }
                else
                {
                    // Make sure added vel doesn't go in the direction of the already-exceeding velocity
                    if (Vector3.Dot(currentVelocityOnInputsPlane, addedVelocity) > 0f)
                    {
                        // Above the cap, input may steer sideways or slow down but cannot add
                        // along the current planar velocity.
                        addedVelocity = Vector3.ProjectOnPlane(addedVelocity, currentVelocityOnInputsPlane.normalized);
                    }
                }

                // Prevent air-climbing sloped walls
                if (Motor.GroundingStatus.FoundAnyGround)
                {
                    // Unstable ground below means a steep surface; the added velocity loses its
                    // horizontal part toward that surface.
                    if (Vector3.Dot(currentVelocity + addedVelocity, addedVelocity) > 0f)
                    {
                        Vector3 perpenticularObstructionNormal = Vector3.Cross(
                            Vector3.Cross(Motor.CharacterUp, Motor.GroundingStatus.GroundNormal),
                            Motor.CharacterUp).normalized;
                        addedVelocity =
                            Vector3.ProjectOnPlane(addedVelocity, perpenticularObstructionNormal);
                    }
                }

                // Apply added velocity
                currentVelocity += addedVelocity;
            }

            // Gravity
            currentVelocity += Gravity * deltaTime;

            // Drag
            currentVelocity *= (1f / (1f + (Drag * deltaTime)));
        }

        // Uses the frame delta rather than the motor's deltaTime; at 0.02 s the factor is 0.2, and
        // both lerps clamp it to 1.
        float animSpeedChangeRate = 10f * Time.deltaTime;
        // --------------------------------------------------- Animation Speed Variable ----------------------
        AnimationVariables.SpeedVariable.SetValue(Mathf.Lerp(AnimationVariables.SpeedVariable.Value,
            currentVelocity.magnitude, animSpeedChangeRate));
        AnimationVariables.FlatMovementVariable.SetValue(Vector2.Lerp(AnimationVariables.FlatMovementVariable.Value,
            Input.FlatMovementVariable.Value, animSpeedChangeRate));
        // --------------------------------------------------- / Animation Speed Variable ----------------------

        // Handle jumping
        _jumpedThisFrame = false;
        _timeSinceJumpRequested += deltaTime;
        // A jump needs an unconsumed request and either current ground (any ground if sliding
        // jumps are allowed, stable ground otherwise) or time since ground within the
        // post-grounding grace.
        if (_jumpRequested)
        {
            // See if we actually are allowed to jump
            if (!_jumpConsumed && ((AllowJumpingWhenSliding
                    ? Motor.GroundingStatus.FoundAnyGround
                    : Motor.GroundingStatus.IsStableOnGround) ||
                                   _timeSinceLastAbleToJump <= JumpPostGroundingGraceTime))
            {
                // Calculate jump direction before ungrounding
                Vector3 jumpDirection = Motor.CharacterUp;
                // On unstable ground the jump pushes along the surface normal instead of straight
                // up.
                if (Motor.GroundingStatus.FoundAnyGround && !Motor.GroundingStatus.IsStableOnGround)
                {
                    jumpDirection = Motor.GroundingStatus.GroundNormal;
                }

                // Makes the character skip ground probing/snapping on its next update. 
                // If this line weren't here, the character would remain snapped to the ground when trying to jump.
                Motor.ForceUnground(0.1f);

                // Add to the return velocity and reset jump state
                currentVelocity += (jumpDirection * JumpUpSpeed) -
                                   Vector3.Project(currentVelocity, Motor.CharacterUp);
                // Subtracting the velocity along up before adding the jump means a fall of -4
                // becomes +10 with a JumpUpSpeed of 10; input then adds a horizontal push.
                currentVelocity += (_moveInputVector * JumpScalableForwardSpeed);
                _jumpRequested = false;
                // Consumed blocks another jump until AfterCharacterUpdate or OnGroundHit clears
                // it.
                _jumpConsumed = true;
                _jumpedThisFrame = true;
                AnimationVariables.IsInAirVariable.SetValue(true);
            }
        }

        // Take into account additive velocity
        if (_internalVelocityAdd.sqrMagnitude > 0f)
        {
            // Cleared right after use, so each addition affects a single step.
            currentVelocity += _internalVelocityAdd;
            _internalVelocityAdd = Vector3.zero;
        }
    }

    public void BeforeCharacterUpdate(float deltaTime)
    {

    }

    public void PostGroundingUpdate(float deltaTime)
    {

    }

    public void AfterCharacterUpdate(float deltaTime)
    {
        // _timeSinceJumpRequested was advanced in UpdateVelocity, so with a grace of 0 a request
        // not used in its first step is dropped here.
        if (_jumpRequested)
        {
            // Handle jumping pre-ground grace period
            if (_timeSinceJumpRequested > JumpPreGroundingGraceTime)
            {
                _jumpRequested = false;
            }
        }

        // Uses the same ground test as the jump check so both windows agree.
        if (AllowJumpingWhenSliding ? Motor.GroundingStatus.FoundAnyGround : Motor.GroundingStatus.IsStableOnGround)
        {
            // If we're on a ground surface, reset jumping values
            if (!_jumpedThisFrame)
            {
                // The jump's own step can still report ground, so clearing here then would allow a
                // second jump right away.
                _jumpConsumed = false;
            }

            _timeSinceLastAbleToJump = 0f;
        }
        else
        {
            // Keep track of time since we were last able to jump (for grace period)
            _timeSinceLastAbleToJump += deltaTime;
        }
        
        // Standing up is tried after the motor moves: restore the full capsule, test it at the new
        // pose, and shrink back if anything overlaps, retrying on each later step until it fits.
        if (_isCrouching && !_shouldBeCrouching)
        {
            Motor.SetCapsuleDimensions(defaultColliderValues.x, defaultColliderValues.y, defaultColliderValues.z);
            if (Motor.CharacterOverlap(Motor.TransientPosition, Motor.TransientRotation, _probedColliders,
                Motor.CollidableLayers, QueryTriggerInteraction.Ignore) > 0)
            {
                // A blocked stand keeps _isCrouching true, so crouch stays active while the crouch
                // key is up.
                Motor.SetCapsuleDimensions(defaultColliderValues.x, CrouchedCapsuleHeight, CrouchedCapsuleHeight * 0.5f);
            }
            else
            {
                _isCrouching = false;
                AnimationVariables.IsCrouchingVariable.SetValue(false);
            }
        }
    }
    public bool IsColliderValidForCollisions(Collider coll)
    {
        // Colliders are rejected only if listed; an empty list accepts all.
        if(IgnoredColliders.Count == 0)
        {
            return true;
        }

        if (IgnoredColliders.Contains(coll))
        {
            return false;
        }

        return true;
    }

    public void OnGroundHit(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint,
        ref HitStabilityReport hitStabilityReport)
    {
        // Any ground contact ends the air state and re-enables jumping.
        _jumpConsumed = false;
        AnimationVariables.IsInAirVariable.SetValue(false);
    }

    public void OnMovementHit(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint,
        ref HitStabilityReport hitStabilityReport)
    {

    }

    public void ProcessHitStabilityReport(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint,
        Vector3 atCharacterPosition, Quaternion atCharacterRotation, ref HitStabilityReport hitStabilityReport)
    {

    }

    public void OnDiscreteCollisionDetected(Collider hitCollider)
    {

    }
}
