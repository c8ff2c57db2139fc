/*
 * Serializable row for one dialogue node in a named scene: its index and type, speaker placement
 * flags, text, media and extra data strings, and an outgoing node index.
 */
using System;


[Serializable]
public class DialogueData
{
 public string diagSceneName;
 public int nodeIndex; // 64
 public int diagType; // 91

 public bool isPlayer; // 114 - 주로 플레이어 연출
 public bool isRight; // 443
 public bool isInfo;// 517

 public string actorName; // UName.
 public string fileName; // 일반 파일에서의 gettexture//

 public string expression; // 58

 public string strComment;
 public string extraImage;

 public string extraData;
 
 public string audios;

 public int outNodeIndex;
}
