/*
 * Serializable row pairing name and title pool types with a string.
 */
using System;

[Serializable]
public class NormalPoolData
{
    public string group; // 이름(풀네임), 구분용
    public NamePoolType namePool;
    public TitlePoolType titlePool;
    public string stringPool;
}
