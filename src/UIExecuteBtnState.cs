/// <summary>
/// States of an execute button; MOVE_NORMAL, 0, is the default value.
/// </summary>
public enum UIExecuteBtnState
{
    MOVE_NORMAL     = 0,
    BATTLE_NORMAL   = 1,
    ACTIVE          = 2,
    OTHERS          = 3
}
