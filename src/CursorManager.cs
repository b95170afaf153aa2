using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Locks and hides the cursor while a mouse button is held, then puts it back where it was on
/// release.
/// </summary>
public class CursorManager : MonoBehaviour
{
    //This script is used for locking cursor to place when it's needed. For example - during camera movement.
    //It's also use mouse button down and mouse button canceled events in order to track when to save or reset mouse position
    public MouseAtomsSO MouseAtoms;
    public PlayerInputSO Input;
    public CursorLockMode CurrentLockMode;
    private Vector2 savedMousePosition = Vector2.zero;
    /// <summary>
    /// Stops a press of the second button from overwriting the saved position while the first is
    /// still held.
    /// </summary>
    private bool mousePositionSaved;

    private void OnEnable() {
        // Both buttons share one saved position, so a second press does nothing until a release
        // resets the flag.
        MouseAtoms.LeftMouseButtonStartedEvent.Register(SaveMousePosition);
        MouseAtoms.RightMouseButtonStartedEvent.Register(SaveMousePosition);
        MouseAtoms.LeftMouseButtonCancelledEvent.Register(SetMousePosition);
        MouseAtoms.RightMouseButtonCancelledEvent.Register(SetMousePosition);
    }
    private void OnDisable() {
        MouseAtoms.LeftMouseButtonStartedEvent.Unregister(SaveMousePosition);
        MouseAtoms.RightMouseButtonStartedEvent.Unregister(SaveMousePosition);
        MouseAtoms.LeftMouseButtonCancelledEvent.Unregister(SetMousePosition);
        MouseAtoms.RightMouseButtonCancelledEvent.Unregister(SetMousePosition);
    }

    void Start()
    {
        //Saving current lock mode in order to refer to it inside this script and from outside
        CurrentLockMode = Cursor.lockState;
    }

    /// <summary>
    /// Does nothing unless one of the button-down variables still reads true when the cancelled
    /// event arrives.
    /// </summary>
    void SetMousePosition() {
        //Check if mouse button was pressed.
        if(Input.LeftMouseButtonDownVariable.Value || Input.RightMouseButtonDownVariable.Value) {
            // Unlocked before warping, since in Locked mode the cursor is held at the window
            // centre.
            Cursor.lockState = CursorLockMode.None;
            Mouse.current.WarpCursorPosition(savedMousePosition);
            //Saving current lock mode, so it can be reffered when it's needed
            CurrentLockMode = Cursor.lockState;
            // Lets the next button press save a new position.
            mousePositionSaved = false; //resetting mouse position save
            Cursor.visible = true; //making mouse cursor visible on screen
        }
    }

    void SaveMousePosition() {
        //Variable is used to protect from saving mouse position and locking cursor multiple times.
        if(!mousePositionSaved) {
            //Saving mouse position
            savedMousePosition = Mouse.current.position.ReadValue();
            //Locking cursor
            Cursor.lockState = CursorLockMode.Locked;
            //Saving current lock mode, so it can be reffered when it's needed
            CurrentLockMode = Cursor.lockState;
            Cursor.visible = false; //making cursor invisible on screen
            mousePositionSaved = true; //saying mouse position was saved  
        }
    }

}
