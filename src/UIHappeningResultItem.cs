public class UIHappeningResultItem : UIHappeningCardBase
{
    // Result 배경과 문구, 이펙트를 새로 정리해야 할 경우 호출
    // RefreshHpnResultBoard()에서 호출됨
    public void ReflectHpnCaseInfo(HappeningCase refHpnCase, HappeningItem refHpnItem)
    {
        // refHpnItem is not used; only the case drives the display.
        SetHpnCaseInfo(refHpnCase);
        gameObject.SetActive(true);
    }
}
