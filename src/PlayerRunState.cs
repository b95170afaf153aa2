using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerRunState : PlayerIdleState
{
    public override void Execute(float dt)
    {
    }
    /// <summary>
    /// Does not call base.Enter, so Idle's walk speed and IsMoving false are never applied on top
    /// of the run values.
    /// </summary>
    public override void Enter()
    {
        Status.SetSpeed(Status.MaxStableRunSpeed);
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
