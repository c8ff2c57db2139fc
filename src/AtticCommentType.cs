/// <summary>
/// How an attic dialogue comment is shown: the two text kinds go in the balloon, the rest are
/// expression marks. AtticDiagData names them in the table.
/// </summary>
public enum AtticCommentType
{
    TEXT_TALK = 0,
    TEXT_THINK,
    EXCITED,
    DISPLEASED,
    ABSURD,
    EXCLAMATION,
    CURIOUS,
}
