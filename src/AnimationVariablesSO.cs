using UnityEngine;
using UnityAtoms.BaseAtoms;

[CreateAssetMenu(menuName = "PI/Animation/Variables")]
public class AnimationVariablesSO : ScriptableObject
{
    //This scriptable object is used to store variables which will be send to animator
    public FloatVariable SpeedVariable;
    public Vector2Variable FlatMovementVariable;
    public BoolVariable IsInAirVariable, IsCrouchingVariable, IsFacingMovementDirection, IsRollingVariable, IsProneVariable;

    /// <summary>
    /// Holds the asset enabled most recently, and stays null until one is loaded.
    /// </summary>
    private static AnimationVariablesSO AnimVariablesInstance;

    public static AnimationVariablesSO GetAnimationVariables() {
        return AnimVariablesInstance;
    }

    //Registering instance
    private void OnEnable() {
        // If several of these assets exist, the last one enabled becomes the shared instance.
        AnimVariablesInstance = this;
    }
}
