using UnityEngine;
using UnityEngine.InputSystem;
using UnityAtoms.BaseAtoms;

[CreateAssetMenu(menuName ="PI/Input")]
public class PlayerInputSO : ScriptableObject
{
    //This scriptable object is used to store input variables which can be refered from other scripts and also registers all input events.

    //Keep in mind that it's generally good practice to only register and unregister the right events - thus not creating unnecessary calls.
    //You can do this by using OnDisable() and OnEnable() events in your MonoBehaviour script
    //You can refer to SetMousePosition method in CursorManager script
    
    //First thing to do is to assign the InputActions to scriptable object in Editor
    
    public InputActionAsset InputActions;
    /// <summary>
    /// Set in OnEnable; the last asset enabled wins, and it stays null until one is loaded.
    /// </summary>
    public static PlayerInputSO InputInstance;

    //Instance is needed to give an easy access accross all scripts without having to pass it's reference
    [Header("Alpha Num things")]
    public IntEvent AlphaNumInputEvent;
    public IntVariable AlphaNumInputVariable;
    [HideInInspector]
    public InputAction AlphaNumAction;

    [Header("Keyboard Variables")]
    public Vector2Variable FlatMovementVariable;    
    public Vector2Event MovementInputCancelled;
    public BoolVariable MovementInputActive, JumpVariable;
    public FloatEvent LeftShiftInputStarted, LeftShiftInputCancelled, LeftCtrlInputStarted, LeftCtrlInputCancelled, LeftAltInputStarted, LeftAltInputCancelled;

    [Header("Mouse Variables")]
    public Vector2Variable MousePositionVariable, MouseDeltaVariable;
    public BoolVariable LeftMouseButtonDownVariable, RightMouseButtonDownVariable;
    public Vector2Variable MouseScrollVariable;
    

    //Event for singular input method can be only triggered once

    [Header("Keyboard Events")]
    public FloatEvent JumpInputStarted;
    public FloatEvent JumpInputCancelled;
    public Vector2Event MovementInputStarted;

    [Header("Mouse Events")]
    public FloatEvent LeftMouseButtonStarted;
    public FloatEvent LeftMouseButtonCancelled;
    public FloatEvent RightMouseButtonStarted;
    public FloatEvent RightMouseButtonCancelled;

    
    public static PlayerInputSO GetPlayerInput() {
        return InputInstance;
    }
    
    private void OnEnable() {            
        //initiating instance and assigning it
        InputInstance = this;

        //Register input events listeners after assigning input actions 
        AlphaNumAction = InputActions.FindAction("NumericalButton");
        // FindAction returns null if no action is called "NumericalButton", and the += below would
        // then throw.
        AlphaNumAction.started += ProcessAlphaKeyPressed;
    }

    private void OnDisable()
    {
        //Unregister event listeners when object is being destryed
        AlphaNumAction.started -= ProcessAlphaKeyPressed;
        LeftShiftInputStarted.UnregisterAll();
    }

    /// <summary>
    /// Only started is handled, so holding a key sets the value once per press.
    /// </summary>
    private void ProcessAlphaKeyPressed(InputAction.CallbackContext context) {
        // The float is truncated toward zero, e.g. 3.0 becomes 3 and 0.9 becomes 0.
        AlphaNumInputVariable.SetValue((int)context.ReadValue<float>());   
    }

}
