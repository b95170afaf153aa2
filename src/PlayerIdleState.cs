using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Run and Sprint derive from this class, so input overrides here apply to them unless they
/// override again.
/// </summary>
public class PlayerIdleState : BaseLocomotionState
{
    //Always create proper class name and always inherit the class if it's necessary
    //Used to execute when character stands still
    
    public override void Execute(float dt)
    {
    
    }
    /// <summary>
    /// Sets walk speed even while standing, so walk speed is the stored speed when leaving idle.
    /// </summary>
    public override void Enter()
    {
        Status.SetSpeed(Status.MaxStableWalkSpeed);
        Status.IsMoving.SetValue(false); //telling others that player is not moving, presumably will be used for enemies to detect player
    }
    public override void Exit()
    {
    }

    //In here all input commands which have to be refered to are implemented. 
    public override void RightMouseButtonDown()
    {
    }

    public override void MovementInputStarted()
    {
    }
}
