/*
 * Copies the shared animation variables into an Animator. Each Atoms variable's Changed event
 * calls one handler, and that handler writes the matching Animator parameter. Handlers are added
 * in OnEnable and removed in OnDisable, so both Anim and Variables must be assigned before the
 * component is enabled. When the jump, roll and prone flags turn true, their handlers also start a
 * clip with Play; when a flag turns false, its handler only clears the bool.
 */
using UnityEngine;

public class PlayerAnimator : MonoBehaviour
{
    public Animator Anim;
    public AnimationVariablesSO Variables;

    //Registering all needed events
    private void OnEnable() {
        // Only changes are passed on, so a parameter keeps its Animator default until its variable
        // first changes.
        Variables.SpeedVariable.Changed.Register(UpdateAnimSpeedValue);
        Variables.FlatMovementVariable.Changed.Register(UpdateAnimMovementDirectionValues);
        Variables.IsInAirVariable.Changed.Register(UpdateAnimIsInAirValue);
        Variables.IsCrouchingVariable.Changed.Register(UpdateAnimCrouchValue);
        Variables.IsFacingMovementDirection.Changed.Register(UpdateAnimFaceDirectionValue);
        Variables.IsRollingVariable.Changed.Register(UpdateAnimIsRollingValue);
        Variables.IsProneVariable.Changed.Register(UpdateAnimIsProneValue);
    }

    //Unregistering all events
    private void OnDisable() {
        Variables.SpeedVariable.Changed.Unregister(UpdateAnimSpeedValue);
        Variables.FlatMovementVariable.Changed.Unregister(UpdateAnimMovementDirectionValues);
        Variables.IsInAirVariable.Changed.Unregister(UpdateAnimIsInAirValue);
        Variables.IsCrouchingVariable.Changed.Unregister(UpdateAnimCrouchValue);
        Variables.IsFacingMovementDirection.Changed.Unregister(UpdateAnimFaceDirectionValue);
        Variables.IsRollingVariable.Changed.Unregister(UpdateAnimIsRollingValue);
        Variables.IsProneVariable.Changed.Unregister(UpdateAnimIsProneValue);
    }

    void UpdateAnimIsInAirValue(bool value) {
        if(value) {
            // Play switches straight to the jump start state instead of waiting for an Animator
            // transition.
            Anim.Play("infantry_jump_1_start");
            Anim.SetBool("IsInAir", true);
        }
        else {
            Anim.SetBool("IsInAir", false);
        }
    }

    void UpdateAnimMovementDirectionValues(Vector2 value) {
        // The vector is split into two floats, so (0.5, -1) sets MovementDirectionX to 0.5 and
        // MovementDirectionY to -1.
        Anim.SetFloat("MovementDirectionX", value.x);
        Anim.SetFloat("MovementDirectionY", value.y);
    }

    void UpdateAnimSpeedValue(float value) {
        Anim.SetFloat("Speed", value);
    }

    void UpdateAnimCrouchValue(bool value) {
        Anim.SetBool("IsCrouching", value);
    }

    void UpdateAnimFaceDirectionValue(bool value) {
        Anim.SetBool("FaceDirection", value);
    }

    void UpdateAnimIsRollingValue(bool value) {
        Anim.SetBool("IsRolling", value);
        // Only the start of a roll restarts the clip. AtomicAnimationEventComponent clears the
        // flag when the roll ends.
        if(value) {
            Anim.Play("infantry_combat_roll");
        }
    }

    void UpdateAnimIsProneValue(bool value) {
        Anim.SetBool("IsProne", value);
        if(value) {
            Anim.Play("infantry_prone_goto");
        }
    }
}
