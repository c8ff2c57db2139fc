/// <summary>
/// What interacting with an attic object does: an NPC talks (its dialogue), an OBJECT opens the
/// collection, a WISP only turns Sara towards it.
/// </summary>
public enum AtticObjectType
{
    NPC = 0,
    OBJECT,
    WISP,
}
