/// <summary>
/// A stage character's Spine states. The lower-cased name is the animation played, so each state
/// needs an animation of that name. Idle_front is the state a character starts in.
/// </summary>
public enum AnimationStateType
{
    Idle_front = 0,
    Idle_back,
    Idle,
    Walk,
    Walk_front,
    Walk_back,
    Moribund,
    VacTime_LatOut,
    VacTime_GoOut,
}
