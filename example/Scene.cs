// Does Unity's part for the player controller: builds the scene in code as a scene load would, reads
// one command a line from standard input (the input devices and the other game code) and runs the
// frame loop. The tests build the same scene through Scene.Build.
using System;
using System.Globalization;
using KinematicCharacterController;
using UnityAtoms.BaseAtoms;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Holds the assets and player components that Build creates, so that Run can drive them and
/// StatusLine can read them back; each Build call makes a new, separate set.
/// </summary>
public class Scene
{
    public PlayerInputSO Input;
    public AnimationVariablesSO Anim;
    public PlayerStatusSO Status;
    public PlayerLocomotionStatesSO States;
    public QuaternionVariable CameraRotation;
    public Vector3Variable CameraPlanarDirection;
    public GameObject Player;
    public KinematicCharacterMotor Motor;
    public PlayerMovement Movement;
    public Animator Animator;
    public HealthComponent Health;
    public BoxCollider LowBox;

    private static T New<T>() where T : ScriptableObject, new()
    {
        return ScriptableObject.CreateInstance<T>();
    }

    public static Scene Build()
    {
        Scene scene = new Scene();

        // The assets: created, filled, then enabled.
        InputActionAsset inputActions = New<InputActionAsset>();
        // Run's key command finds this action by the name NumericalButton through FindAction, so
        // the two strings have to match.
        inputActions.actions.Add(new InputAction("NumericalButton"));
        scene.Anim = New<AnimationVariablesSO>();
        scene.Anim.SpeedVariable = New<FloatVariable>();
        scene.Anim.FlatMovementVariable = New<Vector2Variable>();
        scene.Anim.IsInAirVariable = New<BoolVariable>();
        scene.Anim.IsCrouchingVariable = New<BoolVariable>();
        scene.Anim.IsFacingMovementDirection = New<BoolVariable>();
        scene.Anim.IsRollingVariable = New<BoolVariable>();
        scene.Anim.IsProneVariable = New<BoolVariable>();
        // Every event and variable of the input asset is given before the OnEnable sweep below, so
        // code run from OnEnable finds them set.
        PlayerInputSO input = scene.Input = New<PlayerInputSO>();
        input.InputActions = inputActions;
        input.AlphaNumInputEvent = New<IntEvent>();
        input.AlphaNumInputVariable = New<IntVariable>();
        input.FlatMovementVariable = New<Vector2Variable>();
        input.MovementInputStarted = New<Vector2Event>();
        input.MovementInputCancelled = New<Vector2Event>();
        input.MovementInputActive = New<BoolVariable>();
        input.JumpVariable = New<BoolVariable>();
        input.LeftShiftInputStarted = New<FloatEvent>();
        input.LeftShiftInputCancelled = New<FloatEvent>();
        input.LeftCtrlInputStarted = New<FloatEvent>();
        input.LeftCtrlInputCancelled = New<FloatEvent>();
        input.LeftAltInputStarted = New<FloatEvent>();
        input.LeftAltInputCancelled = New<FloatEvent>();
        input.JumpInputStarted = New<FloatEvent>();
        input.JumpInputCancelled = New<FloatEvent>();
        input.MousePositionVariable = New<Vector2Variable>();
        input.MouseDeltaVariable = New<Vector2Variable>();
        input.MouseScrollVariable = New<Vector2Variable>();
        input.LeftMouseButtonDownVariable = New<BoolVariable>();
        input.RightMouseButtonDownVariable = New<BoolVariable>();
        input.LeftMouseButtonStarted = New<FloatEvent>();
        input.LeftMouseButtonCancelled = New<FloatEvent>();
        input.RightMouseButtonStarted = New<FloatEvent>();
        input.RightMouseButtonCancelled = New<FloatEvent>();
        // The mouse asset links CursorManager to the very events of the input asset.
        MouseAtomsSO mouseAtoms = New<MouseAtomsSO>();
        mouseAtoms.LeftMouseButtonStartedEvent = input.LeftMouseButtonStarted;
        mouseAtoms.LeftMouseButtonCancelledEvent = input.LeftMouseButtonCancelled;
        mouseAtoms.RightMouseButtonStartedEvent = input.RightMouseButtonStarted;
        mouseAtoms.RightMouseButtonCancelledEvent = input.RightMouseButtonCancelled;

        // The speeds are scene data, shared by the movement and the status; both move one current speed.
        FloatVariable currentStableMoveSpeed = New<FloatVariable>();
        // The same FloatReference objects go to both Status and Movement, so a constant changed
        // through one is read by the other. The current speed is one FloatVariable:
        // Status.SetSpeed writes it and Movement reads it through the reference bound at 113, so
        // SetSpeed(runSpeed) makes Movement read 5.
        FloatReference walkSpeed = new FloatReference(3f), runSpeed = new FloatReference(5f),
            sprintSpeed = new FloatReference(9f);
        scene.Status = New<PlayerStatusSO>();
        scene.Status.MaxStableWalkSpeed = walkSpeed;
        scene.Status.MaxStableRunSpeed = runSpeed;
        scene.Status.MaxStableSprintSpeed = sprintSpeed;
        scene.Status.CurrentStableMoveSpeed = currentStableMoveSpeed;
        scene.Status.IsMoving = New<BoolVariable>();
        scene.States = New<PlayerLocomotionStatesSO>();
        // The assets get OnEnable only here, after every field is filled. PlayerStatusSO's
        // OnEnable stores itself in a static, so after several Build calls GetStatusInstance
        // returns the Status of the latest scene. An asset with no OnEnable is passed over.
        foreach (ScriptableObject asset in new ScriptableObject[] { scene.Anim, input, mouseAtoms, scene.Status, scene.States })
        {
            asset.SendMessage("OnEnable");
        }

        scene.CameraRotation = New<QuaternionVariable>();
        scene.CameraPlanarDirection = New<Vector3Variable>();
        // Gives the camera variables their first values, identity rotation and planar direction
        // (0, 0, 1), before the player's components start.
        scene.TurnCamera(0f);

        // The player at the origin.
        scene.Player = new GameObject();
        scene.Motor = scene.Player.AddComponent<KinematicCharacterMotor>();
        scene.Motor.Capsule = scene.Player.AddComponent<CapsuleCollider>();
        scene.Motor.Capsule.radius = 0.5f;
        scene.Motor.Capsule.height = 2f;
        // With height 2 and center y 1, the capsule runs from y = 0, the floor, to y = 2.
        scene.Motor.Capsule.center = new Vector3(0f, 1f, 0f);
        PlayerMovement movement = scene.Movement = scene.Player.AddComponent<PlayerMovement>();
        movement.Motor = scene.Motor;
        movement.Input = input;
        movement.CameraRotation = scene.CameraRotation;
        movement.CameraPlanarDirection = scene.CameraPlanarDirection;
        movement.CurrentRealSpeed = New<FloatVariable>();
        movement.CurrentStableMoveSpeed = new FloatReference(currentStableMoveSpeed);
        movement.MaxStableCrouchSpeed = new FloatReference(2f);
        movement.MaxStableWalkSpeed = walkSpeed;
        movement.MaxStableRunSpeed = runSpeed;
        movement.MaxStableRollSpeed = new FloatReference(7f);
        movement.MaxStableSprintSpeed = sprintSpeed;
        movement.IsSprinting = New<BoolVariable>();
        movement.AnimationVariables = scene.Anim;
        PlayerAnimator playerAnimator = scene.Player.AddComponent<PlayerAnimator>();
        playerAnimator.Anim = scene.Animator = scene.Player.AddComponent<Animator>();
        playerAnimator.Variables = scene.Anim;
        scene.Player.AddComponent<AtomicAnimationEventComponent>().Anim = scene.Anim;
        CursorManager cursorManager = scene.Player.AddComponent<CursorManager>();
        cursorManager.MouseAtoms = mouseAtoms;
        cursorManager.Input = input;
        scene.Health = scene.Player.AddComponent<HealthComponent>();
        scene.Health.HealthVariable = New<IntVariable>();
        scene.Health.HealthVariable.Value = 100;

        // One low box ahead of the start, from 1.2 m to 3 m high: standing up under it is blocked.
        GameObject lowBox = new GameObject();
        // The box covers x −2 to 2 and z 3 to 5. A standing capsule at (0, 0, 4) has its center at
        // y 1 and a half segment of 0.5, so CharacterOverlap finds dy = max(1.1 − 0.9 − 0.5, 0) =
        // 0, with dx and dz also 0, and meets the box if the controller accepts it.
        lowBox.transform.position = new Vector3(0f, 2.1f, 4f);
        scene.LowBox = lowBox.AddComponent<BoxCollider>();
        scene.LowBox.size = new Vector3(4f, 1.8f, 2f);
        // CharacterOverlap checks only the boxes in WorldBoxes, so without this Add the box would
        // block nothing.
        scene.Motor.WorldBoxes.Add(scene.LowBox);

        // OnEnable and then Start go to every player component, in the order the components were
        // added. The motor's OnEnable copies the transform's origin pose into the transient
        // position and rotation that its FixedUpdate steps from.
        scene.Player.SendMessage("OnEnable");
        scene.Player.SendMessage("Start");
        return scene;
    }

    // The scene's camera sets both variables from one yaw, in degrees about y.
    public void TurnCamera(float yaw)
    {
        // For example, yaw 90 gives CameraPlanarDirection (1, 0, 0), and yaw 0 gives (0, 0, 1).
        CameraRotation.Value = Quaternion.Euler(0f, yaw, 0f);
        CameraPlanarDirection.Value = CameraRotation.Value * Vector3.forward;
    }

    private static float Number(string word)
    {
        // Reads a dot decimal whatever the machine's culture; a word that is not a number throws
        // FormatException, which Main reports.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    // One command line; throws FormatException for a line it cannot read.
    public void Run(string line)
    {
        // Repeated spaces give no empty words. An empty line leaves no words, switches on "" and
        // reaches default. A command missing its argument throws IndexOutOfRangeException at
        // words[1]. Main catches both.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.Length > 0 ? words[0] : "")
        {
            case "move":
                // Both numbers are parsed before the variable is set, so a bad second number
                // leaves the input unchanged.
                Vector2 before = Input.FlatMovementVariable.Value, after = new Vector2(Number(words[1]), Number(words[2]));
                Input.FlatMovementVariable.SetValue(after);
                // Only a change from or to zero raises an event, judged with the approximate ==.
                // From rest, move 0 1 raises Started with (0, 1); move 1 0 then only changes the
                // variable, and move 0 0 raises Cancelled. The variable is set first, so handlers
                // already read the new value.
                if (before == Vector2.zero && after != Vector2.zero)
                {
                    Input.MovementInputStarted.Raise(after);
                }
                else if (before != Vector2.zero && after == Vector2.zero)
                {
                    Input.MovementInputCancelled.Raise(after);
                }
                break;
            case "shift":
                Press(words[1], Input.LeftShiftInputStarted, Input.LeftShiftInputCancelled, null);
                break;
            case "ctrl":
                Press(words[1], Input.LeftCtrlInputStarted, Input.LeftCtrlInputCancelled, null);
                break;
            case "alt":
                Press(words[1], Input.LeftAltInputStarted, Input.LeftAltInputCancelled, null);
                break;
            case "jump":
                Press(words[1], Input.JumpInputStarted, Input.JumpInputCancelled, null);
                break;
            case "lmb":
                Press(words[1], Input.LeftMouseButtonStarted, Input.LeftMouseButtonCancelled, Input.LeftMouseButtonDownVariable);
                break;
            case "rmb":
                Press(words[1], Input.RightMouseButtonStarted, Input.RightMouseButtonCancelled, Input.RightMouseButtonDownVariable);
                break;
            case "key":
                // The number reaches the action's started handlers boxed as a float, so key 3
                // delivers 3f.
                Input.InputActions.FindAction("NumericalButton").Trigger(Number(words[1]));
                break;
            case "mouse":
                // Only moves the pointer that StatusLine prints; no variable or event of the input
                // asset changes.
                Mouse.current.WarpCursorPosition(new Vector2(Number(words[1]), Number(words[2])));
                break;
            case "camera":
                TurnCamera(Number(words[1]));
                break;
            case "wait":
                // Each frame sets deltaTime to 1/60 s, then runs Update and then FixedUpdate on
                // every player component, one physics step per frame. So wait 60 advances one
                // simulated second, and a count of zero or less runs nothing.
                for (int frame = int.Parse(words[1]); frame > 0; frame--)
                {
                    Time.deltaTime = 1f / 60f;
                    Player.SendMessage("Update");
                    Player.SendMessage("FixedUpdate");
                }
                break;
            // A method name that no component has does nothing, and the status line is still
            // printed.
            case "event":
                // An animation clip's event, sent to the player's components by name.
                Player.SendMessage(words[1]);
                break;
            case "damage":
                // int.Parse throws FormatException or OverflowException on a bad or too large
                // number; Main catches both.
                Health.DealDamage(int.Parse(words[1]));
                break;
            case "heal":
                Health.RestoreHealth(int.Parse(words[1]));
                break;
            case "state":
                // idle reuses the Idle object of the States asset, while run and sprint get a new
                // state object each time. Any other name throws FormatException before EnterState
                // is reached.
                Movement.FSM.EnterState(words[1] == "idle" ? States.Idle
                    : words[1] == "run" ? new PlayerRunState()
                    : words[1] == "sprint" ? new PlayerSprintState()
                    : throw new FormatException(words[1]));
                break;
            default:
                throw new FormatException(line);
        }
    }

    // A button's Started or Cancelled event; the held variable reads true in the handlers of both.
    private static void Press(string direction, FloatEvent started, FloatEvent cancelled, BoolVariable held)
    {
        // Only down and up are accepted. For shift, ctrl, alt and jump, held is null and is
        // skipped. SetValue skips an unchanged value, so lmb down twice raises Started twice but
        // the variable's Changed only once.
        if (direction == "down")
        {
            held?.SetValue(true);
            started.Raise(1f);
        }
        else if (direction == "up")
        {
            cancelled.Raise(0f);
            held?.SetValue(false);
        }
        else
        {
            throw new FormatException(direction);
        }
    }

    public string StatusLine()
    {
        Vector3 position = Player.transform.position;
        // Numbers are written with two decimals. anim reads none until something calls
        // Animator.Play, and state gives the class name of the FSM's current state.
        return $"pos=({position.x:F2}, {position.y:F2}, {position.z:F2}) fwd={Player.transform.forward} " +
            $"stableSpeed={Movement.CurrentStableMoveSpeed.Value:F2} speed={Anim.SpeedVariable.Value:F2} " +
            $"sprinting={Movement.IsSprinting.Value} crouching={Anim.IsCrouchingVariable.Value} " +
            $"height={Motor.Capsule.height:F2} inAir={Anim.IsInAirVariable.Value} rolling={Anim.IsRollingVariable.Value} " +
            $"prone={Anim.IsProneVariable.Value} faceMovement={Anim.IsFacingMovementDirection.Value} " +
            $"moveDir={Movement.MoveDirectionMethod} orient={Movement.OrientationMethod} " +
            $"anim={Animator.LastPlayedState ?? "none"} cursor={Cursor.lockState} visible={Cursor.visible} " +
            $"pointer={Mouse.current.position.ReadValue()} key={Input.AlphaNumInputVariable.Value} " +
            $"health={Health.HealthVariable.Value} moving={Status.IsMoving.Value} " +
            $"state={Movement.FSM.CurrentState.GetType().Name}";
    }

    public static void Main()
    {
        // Sets the culture so that the status line's numbers and vectors are written with dot
        // decimals, the same form Number reads.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scene scene = Build();
        string line;
        // Reads until the end of input and answers each line with the status line. A line that
        // fails with one of the three caught exceptions gets a cannot read reply, and any other
        // exception ends the program. Effects made before a throw remain.
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                scene.Run(line);
                Console.WriteLine(scene.StatusLine());
            }
            catch (Exception error) when (error is FormatException || error is IndexOutOfRangeException || error is OverflowException)
            {
                Console.WriteLine("cannot read: " + line);
            }
        }
    }
}
