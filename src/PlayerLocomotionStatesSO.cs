using UnityEngine;
using UnityEngine.InputSystem;
using UnityAtoms.BaseAtoms;

[CreateAssetMenu(menuName = "PI/PlayerLocomotionStates")]
public class PlayerLocomotionStatesSO : ScriptableObject
{
    //This ScriptableObject is used to refer to all locomotion states - for simplicity and being able to refer to them outside the LocomotionFSM class
    private static PlayerLocomotionStatesSO StatesInstance;
    /// <summary>
    /// Only Idle is held here; Run and Sprint instances are not referenced by this asset.
    /// </summary>
    public PlayerIdleState Idle = new PlayerIdleState();

    public static PlayerLocomotionStatesSO GetLocomotionStates() {
        return StatesInstance;
    }

    private void OnEnable() {
        // The last asset enabled wins, and States in every locomotion state reads null until then.
        StatesInstance = this;
    }
}
