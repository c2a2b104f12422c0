/// <summary>
/// The hero's pose in the air; its value is the animator's "AirPose".
/// </summary>
public enum PlayerJumpType
{
    Straight,
    Tuck,
    Spread
}
