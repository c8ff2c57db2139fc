/*
 * Row for one skill effect: its names, a category with one integer value, and an icon.
 */
using UnityEngine;

public class SkillEffectData
{
    public int uid;  // id
    public string uName; // 이름(풀네임), 구분용
    public string strName; // 이름
    public string strDesc; // 설명

    public SkillEffectCategory category;
    public int value;


    public string imgIcon;
}
