/*
 * Drives a built scene with scripted commands (camera angle, move axes, key presses and releases,
 * waits counted in frames, animation events) and then checks the player's displacement, speeds,
 * capsule height, facing and animator parameters. Each test starts from Play.Start, or from
 * Scene.Build when a movement setting must change before the first command runs, and chains
 * further commands with Then. Step measures how far the player moves over a number of frames. The
 * tests share static state, so they run one after another.
 */
using UnityEngine;
using Xunit;

public class MovementTests
{
    [Fact]
    public void WalkFollowsTheCameraAtTheStableSpeedWithTheDiagonalClamped()
    {
        Scene scene = Play.Start("camera 90", "move 1 1", "wait 60");
        // The camera's forward is +x and its right -z; half a second at walk speed 3, not 3 x 1.41.
        Vector3 step = scene.Step(30);
        // A frame is 1/60 s, so 30 frames are half a second: walk speed 3 times 0.5 gives 1.5 m.
        Assert.Equal(1.5f, step.magnitude, 2);
        // Equal x and opposite z mean a 45-degree heading, about 1.06 m on each axis.
        Assert.Equal(step.x, -step.z, 3);
        Assert.True(step.x > 0f);
        Assert.Equal(3f, scene.Animator.GetFloat("Speed"), 1);
        // The direction parameters carry the raw input axes (1, 1), while the speed above is
        // clamped.
        Assert.Equal(1f, scene.Animator.GetFloat("MovementDirectionX"), 2);
        Assert.Equal(1f, scene.Animator.GetFloat("MovementDirectionY"), 2);
    }

    [Fact]
    public void SprintRunsAtSprintSpeedFacingTheMovement()
    {
        // Strafing right with the camera ahead, then sprinting turns the character to the movement.
        Scene scene = Play.Start("move 1 0", "wait 10", "shift down", "wait 60");
        Assert.True(scene.Movement.IsSprinting.Value);
        Assert.True(scene.Animator.GetBool("FaceDirection"));
        Assert.Equal(OrientationMethod.TowardsMovement, scene.Movement.OrientationMethod);
        // Facing +x matches the strafe, and 30 frames at sprint speed 9 cover 4.5 m along x.
        Assert.Equal(1f, scene.Player.transform.forward.x, 3);
        Assert.Equal(4.5f, scene.Step(30).x, 2);
    }

    [Fact]
    public void SprintIsRefusedStandingStillAndWhileCrouched()
    {
        Assert.False(Play.Start("shift down").Movement.IsSprinting.Value);
        // Crouched and moving forward, shift still leaves the sprint off.
        Assert.False(Play.Start("ctrl down", "move 0 1", "shift down").Movement.IsSprinting.Value);
    }

    [Fact]
    public void StoppingMovementEndsTheSprint()
    {
        Scene scene = Play.Start("move 0 1", "shift down", "wait 10", "move 0 0");
        Assert.False(scene.Movement.IsSprinting.Value);
        // After the sprint ends, the stable speed is 5, the same speed the run state gives in
        // PlayerTests.
        Assert.Equal(5f, scene.Movement.CurrentStableMoveSpeed.Value);
    }

    [Fact]
    public void CrouchShrinksTheCapsuleAndReleasingStandsUp()
    {
        Scene scene = Play.Start("ctrl down", "wait 1");
        // Crouching halves the capsule from 2 to 1 and drops the stable speed to 2.
        Assert.Equal(1f, scene.Motor.Capsule.height);
        Assert.Equal(2f, scene.Movement.CurrentStableMoveSpeed.Value);
        Assert.True(scene.Animator.GetBool("IsCrouching"));
        scene.Then("ctrl up", "wait 1");
        Assert.Equal(2f, scene.Motor.Capsule.height);
        Assert.False(scene.Anim.IsCrouchingVariable.Value);
        // Once the player is destroyed, the input assets that outlive it no longer reach it.
        scene.Player.SendMessage("OnDisable");
        scene.Player.SendMessage("OnDestroy");
        // OnDisable and OnDestroy are sent in the engine's own order before the input is tried
        // again.
        scene.Then("ctrl down");
        Assert.False(scene.Anim.IsCrouchingVariable.Value);
    }

    [Fact]
    public void StandingUpUnderTheLowBoxWaitsUntilTheWayUpIsClear()
    {
        // Crouch-walk under the box (z 3 to 5, from 1.2 m up), stop there and let go of ctrl.
        Scene scene = Play.Start("ctrl down", "move 0 1", "wait 120", "move 0 0", "ctrl up", "wait 5");
        // At crouch speed 2, 120 frames cover 4 m, ending at z 4 under the box; a 2 m capsule
        // would reach above its 1.2 m underside, so the crouch holds.
        Assert.True(scene.Anim.IsCrouchingVariable.Value);
        Assert.Equal(1f, scene.Motor.Capsule.height);
        // Another 2 m of crouch-walking reaches z 6, past the box's end at 5, and the pending
        // stand-up then completes.
        scene.Then("move 0 1", "wait 60");
        Assert.False(scene.Anim.IsCrouchingVariable.Value);
        Assert.Equal(2f, scene.Motor.Capsule.height);
    }

    [Fact]
    public void AnIgnoredBoxDoesNotBlockStandingUp()
    {
        Scene scene = Scene.Build();
        // The box is added to the ignored colliders before any command runs, so the head-room
        // check skips it from the start.
        scene.Movement.IgnoredColliders.Add(scene.LowBox);
        scene.Then("ctrl down", "move 0 1", "wait 120", "move 0 0", "ctrl up", "wait 1");
        Assert.False(scene.Anim.IsCrouchingVariable.Value);
    }

    [Fact]
    public void JumpLeavesTheGroundAndLands()
    {
        Scene scene = Play.Start("move 0 1", "wait 60", "jump down");
        // One frame at JumpUpSpeed 10 upward, and walk speed 3 plus the forward boost 10.
        Vector3 step = scene.Step(1);
        Assert.Equal(10f / 60f, step.y, 3);
        Assert.Equal(13f / 60f, step.z, 3);
        Assert.True(scene.Anim.IsInAirVariable.Value);
        Assert.Equal("infantry_jump_1_start", scene.Animator.LastPlayedState);
        scene.Then("jump up", "wait 60");
        Assert.False(scene.Anim.IsInAirVariable.Value);
        Assert.False(scene.Animator.GetBool("IsInAir"));
        // Sixty frames after release the player is back at ground height.
        Assert.Equal(0f, scene.Player.transform.position.y);
    }

    [Fact]
    public void AJumpReleasedBeforeTheMotorRunsIsDropped()
    {
        // Press and release both happen before a frame runs, so no jump is made.
        Scene scene = Play.Start("jump down", "jump up", "wait 1");
        Assert.False(scene.Anim.IsInAirVariable.Value);
        Assert.Equal(0f, scene.Player.transform.position.y);
    }

    [Fact]
    public void AJumpPressedJustBeforeLandingWaitsForTheGroundOnlyWithinTheGraceTime()
    {
        // The first jump lands after 41 frames; the second is pressed 0.1 s before that.
        string[] jumpTwice = { "jump down", "wait 1", "jump up", "wait 34", "jump down", "wait 10" };
        Scene scene = Scene.Build();
        scene.Movement.JumpPreGroundingGraceTime = 0.3f;
        scene.Then(jumpTwice);
        // With a 0.3 s grace, the early press fires on landing, so the player is airborne again 4
        // frames later.
        Assert.True(scene.Anim.IsInAirVariable.Value);
        Assert.True(scene.Player.transform.position.y > 0f);
        // With the default setting, the same input stays on the ground, so the test expects a
        // default grace shorter than 0.1 s.
        Assert.False(Play.Start(jumpTwice).Anim.IsInAirVariable.Value);
    }

    [Fact]
    public void AJumpJustAfterLeavingTheGroundCountsOnlyWithinTheGraceTime()
    {
        Scene scene = Play.Start("wait 1");
        scene.Movement.JumpPostGroundingGraceTime = 0.2f;
        // Six frames after the forced unground is 0.1 s, inside the 0.2 s grace, so the jump
        // counts.
        scene.Motor.ForceUnground(0.5f);
        scene.Then("wait 6", "jump down", "wait 1");
        Assert.True(scene.Anim.IsInAirVariable.Value);
        scene = Play.Start("wait 1");
        // With the default post-grounding grace, the same 0.1 s delay leaves the player on the
        // ground.
        scene.Motor.ForceUnground(0.5f);
        scene.Then("wait 6", "jump down", "wait 1");
        Assert.False(scene.Anim.IsInAirVariable.Value);
    }

    [Fact]
    public void CrouchedAndStillJumpJumpsInsteadOfRolling()
    {
        Scene scene = Play.Start("ctrl down", "jump down", "wait 1");
        // Without movement input, crouched jump gives a jump rather than a roll.
        Assert.True(scene.Anim.IsInAirVariable.Value);
        Assert.False(scene.Anim.IsRollingVariable.Value);
    }

    [Fact]
    public void RollRunsAtRollSpeedUntilItsAnimationEnds()
    {
        Scene scene = Play.Start("ctrl down", "move 0 1", "wait 10", "jump down");
        Assert.True(scene.Anim.IsRollingVariable.Value);
        // Moving while crouched turns jump into a roll at stable speed 7.
        Assert.Equal(7f, scene.Movement.CurrentStableMoveSpeed.Value);
        Assert.Equal("infantry_combat_roll", scene.Animator.LastPlayedState);
        Assert.True(scene.Animator.GetBool("IsRolling"));
        // The roll ends only on the animation event; the speed then returns to 5.
        scene.Then("jump up", "event Anim_Roll_End");
        Assert.False(scene.Anim.IsRollingVariable.Value);
        Assert.Equal(5f, scene.Movement.CurrentStableMoveSpeed.Value);
    }

    [Fact]
    public void ProneTogglesAndItsAnimationEndClearsIt()
    {
        Scene scene = Play.Start("alt down", "alt up");
        Assert.True(scene.Anim.IsProneVariable.Value);
        Assert.Equal("infantry_prone_goto", scene.Animator.LastPlayedState);
        Assert.Equal(OrientationMethod.TowardsMovement, scene.Movement.OrientationMethod);
        // A second press clears prone right away.
        scene.Then("alt down");
        Assert.False(scene.Anim.IsProneVariable.Value);
        // A third press sets prone again, and the animation-end event clears it along with the
        // animator flag.
        scene.Then("alt down", "event Anim_Prone_End");
        Assert.False(scene.Anim.IsProneVariable.Value);
        Assert.False(scene.Animator.GetBool("IsProne"));
    }

    [Fact]
    public void RightMouseFacesTheCameraAndLeftMouseKeepsTheSavedForward()
    {
        // Snapped at once, before any frame runs; the heading stays after the release.
        Scene scene = Play.Start("camera 90", "rmb down");
        Assert.Equal(1f, scene.Player.transform.forward.x, 3);
        scene.Then("rmb up", "wait 30");
        Assert.Equal(1f, scene.Player.transform.forward.x, 3);
        // While the character faces the camera, free look keeps the forward it had when the camera turns.
        scene.Then("lmb down", "camera 0", "wait 30");
        Assert.Equal(1f, scene.Player.transform.forward.x, 3);
        scene.Then("lmb up", "wait 30");
        Assert.Equal(1f, scene.Player.transform.forward.x, 3);
    }

    [Fact]
    public void RightMouseWhileSprintingTowardTheCameraEndsTheSprint()
    {
        // With the camera turned 180 degrees against the +z sprint, the right button faces the
        // camera and ends the sprint.
        Scene scene = Play.Start("move 0 1", "shift down", "wait 30", "camera 180", "rmb down");
        Assert.False(scene.Movement.IsSprinting.Value);
        Assert.Equal(-1f, scene.Player.transform.forward.z, 3);
        // A 45-degree camera offset keeps the sprint going.
        Assert.True(Play.Start("move 0 1", "shift down", "wait 30", "camera 45", "rmb down").Movement.IsSprinting.Value);
    }
}
