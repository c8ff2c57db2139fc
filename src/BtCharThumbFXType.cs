/// <summary>
/// What happened to a battle token when it was drawn; a token can carry several.
/// </summary>
public enum BtCharThumbFXType
{
    PROVOKE = 0,
    AVOID,
    DEAD,
}
