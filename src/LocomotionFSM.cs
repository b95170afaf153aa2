using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Not a MonoBehaviour, so nothing runs it by itself; the owner must call ExecuteCurrentState each
/// frame.
/// </summary>
public class LocomotionFSM
{
    //This is Finite State Machine used for locomotion.
    //To change current state you have to call EnterState method.
    //On enter method the ones currently assigned to CurrentState will be triggered and new one assigned will take it's place.
    //It will also store the PreviousState assigned to it.
    //After assigning new state ExecuteCurrentState method will execute ones assigned CurrentState each frame from Update method in PlayerMovement Script
    public BaseLocomotionState CurrentState, PreviousState;
    public bool DebugMessages;

    /// <summary>
    /// CurrentState must be assigned before the first call. Entering the state that is already
    /// current runs its Exit and then its Enter, and makes it its own PreviousState.
    /// </summary>
    public void EnterState(BaseLocomotionState newState) 
    {
        // The old state's Exit runs before the new state becomes current, and the new state's
        // Enter runs only after the swap.
        CurrentState.Exit();
        PreviousState = CurrentState;
        CurrentState = newState;
        CurrentState.Enter();

        if(DebugMessages) {
            Debug.Log("New state: " + newState + ", Previous state: " + PreviousState);
        }
    }

    //Executing current state
    public void ExecuteCurrentState(float dt) 
    {
        // dt is passed on unchanged.
        CurrentState.Execute(dt);
    }

    //State machine uses temporally disabled input methods as input values may be depracated
    //State machine methods execute current state methods which may trigger new states and executes their state methods
    #region Run through of input methods
    void RightMouseButtonDown() {
        CurrentState.RightMouseButtonDown();
    }
    void RightMouseButtonUp() {
        CurrentState.RightMouseButtonUp();
    }
    void LeftMouseButtonDown() {
        CurrentState.LeftMouseButtonDown();
    }
    void LeftMouseButtonUp() {
        CurrentState.LeftMouseButtonUp();
    }
    void LeftShiftButtonDown() {
        CurrentState.LeftShiftButtonDown();
    }
    void LeftShiftButtonUp() {
        CurrentState.LeftShiftButtonUp();
    }
    void LeftCtrlButtonDown() {
        CurrentState.LeftCtrlButtonDown();
    }
    void LeftCtrlButtonUp() {
        CurrentState.LeftCtrlButtonUp();
    }
    void MovementInputStarted() {
        CurrentState.MovementInputStarted();
    }
    void MovementInputCancelled() {
        CurrentState.MovementInputCancelled();
    }
    void LeftAltButtonDown() {
        CurrentState.LeftAltButtonDown();
    }
    void LeftAltButtonUp() {
        CurrentState.LeftAltButtonUp();
    }
    void StartSprint() {
        CurrentState.StartSprint();
    }
    void StopSprint() {
        CurrentState.StopSprint();
    }
    void JumpInputStarted() {
        CurrentState.JumpInputStarted();
    }
    void JumpInputCancelled() {
        CurrentState.JumpInputCancelled();
    }
    void UpdateIsRollingVariable(bool value) {
        CurrentState.UpdateIsRollingVariable(value);
    }
    void UpdateIsProneVariable(bool value) {
        CurrentState.UpdateIsProneVariable(value);
    }    
    #endregion

}
