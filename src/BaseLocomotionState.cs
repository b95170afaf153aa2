/// <summary>
/// Gives every locomotion hook an empty default, so a state overrides only the inputs it reacts to.
/// LocomotionFSM calls Exit on the old state and Enter on the new one, runs Execute through
/// ExecuteCurrentState, and passes each input to CurrentState. Anim, Input and States are read from
/// static fields on each access, so they are null until their asset's OnEnable has run, and the
/// asset enabled last wins.
/// </summary>
public class BaseLocomotionState
{
    //Base class for all locomotion states
    //At the beginning some variables are refered to later on in child classes
    public AnimationVariablesSO Anim {
        get {
            return AnimationVariablesSO.GetAnimationVariables();
        }
    }
    protected PlayerInputSO Input {
        get {
            return PlayerInputSO.GetPlayerInput();
        }
    }
    protected PlayerStatusSO Status {
        get {
            return PlayerStatusSO.GetStatusInstance();
        }
    }
    protected PlayerLocomotionStatesSO States {
        get {
            return PlayerLocomotionStatesSO.GetLocomotionStates();
        }
    }

    /// <summary>
    /// dt comes unchanged from LocomotionFSM.ExecuteCurrentState.
    /// </summary>
    public virtual void Execute(float dt)
    {

    }
    /// <summary>
    /// Runs after the previous state's Exit and after CurrentState is set to this state.
    /// </summary>
    public virtual void Enter()
    {

    }
    /// <summary>
    /// Runs while this state is still CurrentState, before it becomes PreviousState.
    /// </summary>
    public virtual void Exit()
    {

    }
    public virtual void RightMouseButtonDown()
    {
    }
    public virtual void RightMouseButtonUp()
    {
    }
    public virtual void LeftMouseButtonDown()
    {
    }
    public virtual void LeftMouseButtonUp()
    {
    }
    public virtual void LeftShiftButtonDown()
    {
    }
    public virtual void LeftShiftButtonUp()
    {
    }
    public virtual void LeftCtrlButtonDown()
    {
    }
    public virtual void LeftCtrlButtonUp()
    {
    }
    public virtual void MovementInputStarted()
    {
    }
    public virtual void MovementInputCancelled()
    {
    }
    public virtual void LeftAltButtonDown()
    {
    }
    public virtual void LeftAltButtonUp()
    {
    }
    public virtual void StartSprint()
    {
    }
    public virtual void StopSprint()
    {
    }
    public virtual void JumpInputStarted()
    {
    }
    public virtual void JumpInputCancelled()
    {
    }
    /// <summary>
    /// Gets the flag value passed on by LocomotionFSM; the base ignores it.
    /// </summary>
    public virtual void UpdateIsRollingVariable(bool value)
    {   
    }
    public virtual void UpdateIsProneVariable(bool value)
    {   
    }    
}
