using UnityEngine;
using UnityAtoms.BaseAtoms;

[CreateAssetMenu(menuName = "PI/PlayerStatus")]
public class PlayerStatusSO : ScriptableObject
{
    //This scriptable object holds the player's status, which the locomotion states set and other scripts can read
    private static PlayerStatusSO StatusInstance;

    [Header("Speeds")]
    public FloatReference MaxStableWalkSpeed, MaxStableRunSpeed, MaxStableSprintSpeed;
    //Current stable move speed of the player, the same variable PlayerMovement moves with
    public FloatVariable CurrentStableMoveSpeed;

    public BoolVariable IsMoving;

    public static PlayerStatusSO GetStatusInstance() {
        return StatusInstance;
    }

    private void OnEnable() {
        StatusInstance = this;
    }

    public void SetSpeed(FloatReference speed) {
        CurrentStableMoveSpeed.SetValue(speed.Value);
    }
}
