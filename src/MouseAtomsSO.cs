using UnityEngine;
using UnityAtoms.BaseAtoms;

/// <summary>
/// Shared asset so CursorManager can listen to mouse button events without holding the input
/// object.
/// </summary>
[CreateAssetMenu(menuName = "PI/MouseAtoms")]
public class MouseAtomsSO : ScriptableObject
{
    //This scriptable object was designed to be used to link events between CursorManager script and PlayerInputSO methods
    public FloatEvent LeftMouseButtonStartedEvent, RightMouseButtonStartedEvent, LeftMouseButtonCancelledEvent, RightMouseButtonCancelledEvent;
}
