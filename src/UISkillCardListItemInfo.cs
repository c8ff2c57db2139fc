using UnityEngine;

//* UISkillCardListItemInfo는 스킬 카드 정보를 가지는 클래스이다.
public class UISkillCardListItemInfo
{
    public SkillUsingType skillType;
}
