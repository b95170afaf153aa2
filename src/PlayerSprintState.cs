using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerSprintState : PlayerIdleState
{
    public override void Execute(float dt)
    {    }

    /// <summary>
    /// Does not call base.Enter, so only the sprint speed and IsMoving true are set on entry.
    /// </summary>
    public override void Enter()
    {
        Status.SetSpeed(Status.MaxStableSprintSpeed);
        Status.IsMoving.SetValue(true); //telling others that player is moving, presumably will be used for enemies to detect player

    }
    public override void Exit()
    {
    }

    //In here all input commands which have to be refered to are implemented. You can also not implement ones which are not intended to provide change in state machine
    public override void RightMouseButtonDown()
    {
    }
}
