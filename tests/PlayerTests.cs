/*
 * Checks the player-side pieces outside locomotion physics: animation variables that push into
 * animator parameters when their value changes, cursor locking with the pointer position restored
 * on release, health changes, numeric key input and the locomotion state machine's speeds. Each
 * test builds the scene and either sets values directly or runs commands through it.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void EachAnimationVariableReachesItsAnimatorParameterOnlyWhenItChanges()
    {
        Scene scene = Scene.Build();
        AnimationVariablesSO anim = scene.Anim;
        anim.SpeedVariable.SetValue(2.5f);
        // The flat-movement vector is split into the X and Y direction parameters.
        anim.FlatMovementVariable.SetValue(new Vector2(0.5f, -1f));
        anim.IsInAirVariable.SetValue(true);
        anim.IsCrouchingVariable.SetValue(true);
        anim.IsFacingMovementDirection.SetValue(true);
        anim.IsRollingVariable.SetValue(true);
        anim.IsProneVariable.SetValue(true);
        Animator animator = scene.Animator;
        Assert.Equal(2.5f, animator.GetFloat("Speed"));
        Assert.Equal(0.5f, animator.GetFloat("MovementDirectionX"));
        Assert.Equal(-1f, animator.GetFloat("MovementDirectionY"));
        Assert.True(animator.GetBool("IsInAir"));
        Assert.True(animator.GetBool("IsCrouching"));
        Assert.True(animator.GetBool("FaceDirection"));
        Assert.True(animator.GetBool("IsRolling"));
        Assert.True(animator.GetBool("IsProne"));
        // The same value again is no change, so nothing is sent.
        animator.SetBool("IsCrouching", false);
        anim.IsCrouchingVariable.SetValue(true);
        Assert.False(animator.GetBool("IsCrouching"));
    }

    [Fact]
    public void HoldingAMouseButtonLocksTheCursorAndReleasingPutsThePointerBack()
    {
        Scene scene = Play.Start("mouse 100 200", "lmb down");
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
        scene.Then("mouse 5 5", "lmb up");
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        // The pointer returns to where it was when the button went down, not to the last move.
        Assert.Equal(new Vector2(100f, 200f), Mouse.current.position.ReadValue());
    }

    [Fact]
    public void TheSecondButtonKeepsThePositionSavedByTheFirst()
    {
        // The right button saves (100, 200); holding the left button as well does not overwrite
        // it, so the same point comes back.
        Play.Start("mouse 100 200", "rmb down", "mouse 5 5", "lmb down", "rmb up");
        Assert.Equal(new Vector2(100f, 200f), Mouse.current.position.ReadValue());
    }

    [Fact]
    public void DamageAndHealMoveTheHealth()
    {
        Scene scene = Play.Start("damage 30");
        // Starting from 100, damage 30 leaves 70 and heal 5 brings it to 75.
        Assert.Equal(70, scene.Health.HealthVariable.Value);
        scene.Then("heal 5");
        Assert.Equal(75, scene.Health.HealthVariable.Value);
    }

    [Fact]
    public void ANumericKeySetsItsTruncatedValue()
    {
        // 3.7 is truncated to 3, not rounded to 4.
        Assert.Equal(3, Play.Start("key 3.7").Input.AlphaNumInputVariable.Value);
    }

    [Fact]
    public void LocomotionStatesSetTheSpeedThePlayerMovesAt()
    {
        Scene scene = Scene.Build();
        Assert.IsType<PlayerIdleState>(scene.Movement.FSM.CurrentState);
        // The idle state sets stable speed 3 and clears IsMoving.
        Assert.Equal(3f, scene.Status.CurrentStableMoveSpeed.Value);
        Assert.False(scene.Status.IsMoving.Value);
        scene.Then("state run", "move 0 1", "wait 60");
        Assert.True(scene.Status.IsMoving.Value);
        Assert.Same(scene.States.Idle, scene.Movement.FSM.PreviousState);
        // In the run state, 30 frames cover 2.5 m, a speed of 5.
        Assert.Equal(2.5f, scene.Step(30).z, 2);
        scene.Then("state sprint");
        Assert.Equal(9f, scene.Movement.CurrentStableMoveSpeed.Value);
        scene.Then("state idle");
        Assert.Equal(3f, scene.Movement.CurrentStableMoveSpeed.Value);
        Assert.False(scene.Status.IsMoving.Value);
        // Leaving sprint for idle records the sprint state as the previous one.
        Assert.IsType<PlayerSprintState>(scene.Movement.FSM.PreviousState);
    }
}
