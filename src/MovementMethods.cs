//How PlayerMovement turns the input into a move direction, what the character turns to face, and where the camera stands

public enum MoveDirectionMethod
{
    TowardsCharacterForward,
    TowardsCameraForward,
    TowardsSavedForward
}

public enum OrientationMethod
{
    TowardsCamera,
    TowardsMovement,
    TowardsSavedForward
}

public enum CameraState
{
    FacingCharacter
}
