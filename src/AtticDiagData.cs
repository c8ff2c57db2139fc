/*
 * Plain record of public fields for one dialogue node entry, with no behavior, defaults or
 * validation of its own.
 */
using UnityEngine;

public class AtticDiagData
{
    public string atticDiagSceneName;
    public int nodeIndex;
    public bool isPlayer;
    public string actorName;
    public AtticCommentType commentType;
    public string strComment;

    public string extraData;
    public string audios;
    public int outNodeIndex;

    public AtticDiagData() { }
}
