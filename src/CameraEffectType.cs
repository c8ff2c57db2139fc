/// <summary>
/// Camera feedbacks CameraControl plays; HURT reuses the shake.
/// </summary>
public enum CameraEffectType
{
    SHAKE = 0,
    BATTLE,
    HURT,
    THUNDERBOLT,
}
