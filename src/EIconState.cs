/// <summary>
/// States of the icon's Animator ("aState" parameter).
/// </summary>
public enum EIconState
{
    State_Up = 0,
    State_Band = 1,
    State_Scale = 2,
}
