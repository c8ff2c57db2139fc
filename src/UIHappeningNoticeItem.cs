using UnityEngine;

/// Notice(알림창)에서의 Item에 대한 표기 전담부
///  - 그 어떠한 수정도 다른 기믹 스크립트(예: Result) 상에서 없어야 하며, 이 스크립트에서만 수정해야 함.
public class UIHappeningNoticeItem : UIHappeningCardBase
{
    [SerializeField]
    private UISprite badgeExpired;

    [SerializeField]
    private TweenPosition _twPos;

    // Notice 배경과 문구, 이펙트를 새로 정리해야 할 경우 호출
    // RefreshHpnNoticeBoard()에서 호출됨
    public void ReflectHpnCaseInfo(HappeningCase refHpnCase, Vector3 targetPos)
    {
        // Set before SetHpnCaseInfo so the base class can draw in notice mode.
        _isNoticeDesc = true;

        SetHpnCaseInfo(refHpnCase);

        // 국면의 만료시 카드 효과가 있을 경우, 특수 효과 아이콘을 보여줌
        if (refHpnCase.HpnAtExpiration != null
            && !refHpnCase.HideExpireInfo)
        {
            badgeExpired.gameObject.SetActive(true);
        }
        else
        {
            badgeExpired.gameObject.SetActive(false);
        }

        // Each call restarts the slide from x 1800 to targetPos, even when the item is already
        // placed.
        transform.localPosition = new Vector3(1800, 0, 0);
        _twPos.from = transform.localPosition;
        _twPos.to = targetPos;
        _twPos.ResetToBeginning();
        _twPos.PlayForward();
    }
}
