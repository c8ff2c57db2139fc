/*
 * Fills a quest notice with the quest's info and slides it in from x = 1800 to the given local
 * position.
 */
using UnityEngine;

public class UIQuestNoticeItem : UIQuestCardBase
{
    [SerializeField] private TweenPosition _twPos;

    public void ReflectQuestInfo(Quest refQuest, Vector3 targetPos)
    {
        SetQuestInfo(refQuest);

        transform.localPosition = new Vector3(1800, 0, 0);
        _twPos.from = transform.localPosition;
        _twPos.to = targetPos;
        _twPos.ResetToBeginning();
        _twPos.PlayForward();
    }
}
