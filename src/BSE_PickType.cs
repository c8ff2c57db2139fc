/// <summary>
/// How a battle skill effect picks its targets: the whole camp, some of it at random
/// (pickIntParam of them), or the skill's own target list.
/// </summary>
public enum BSE_PickType
{
    CAMPALL = 0,
    CAMPRANDOM,
    OVERRIDE,
}
