/*
 * Fills in a detailed monthly-goal row on top of the base goal item. It shows a rich-text
 * description, a progress label parsed from the goal's progress string, per-camp state icons and
 * reward stickers. InitMGoalItem fills the row, and ReplaceKeywordInMgCondition turns the progress
 * string into icon sprites plus the short text for the main label. While the row is enabled it
 * listens to its scroll view's panel clipping and hides the TMP description whenever the row lies
 * outside the visible area. OnDisable removes that listener.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class UIMGoalItemDetailed : UIMGoalItem
{
    [SerializeField] private TMP_Text _label_MGoalDesc;

    [SerializeField] private UILabel _label_MGoalCurState;
    [SerializeField] private UILabel _label_MGoalCurState2;
    [SerializeField] private UISprite[] _uiCampMConStateIcon;

    [SerializeField] private UIMGoalSticker[] _uiRewardStickers;

    public override void InitMGoalItem(MonthlyGoal refMonGoal)
    {
        base.InitMGoalItem(refMonGoal);

        _label_MGoalDesc.text = UITextReplacer.ReplaceToRichText(refMonGoal.L10N_DescCondition, true);
        // Goals that are decided or about to be (succeeded, success soon, fail soon, failed) have
        // their description dimmed to 30 percent.
        if (refMonGoal.CurUImGoalState == UIMgState.SUCCESSED || refMonGoal.CurUImGoalState == UIMgState.SUCCESS_SOON ||
            refMonGoal.CurUImGoalState == UIMgState.FAIL_SOON || refMonGoal.CurUImGoalState == UIMgState.FAILED)
            _label_MGoalDesc.alpha = 0.3f;
        else
            _label_MGoalDesc.alpha = 1;

        // A missing check action or progress string becomes empty text, which takes the
        // no-delimiter path and hides the camp icons.
        string mConEquation = ReplaceKeywordInMgCondition(refMonGoal.CheckAction?.RefStrForProgressInfo ?? "");
        _label_MGoalCurState.text = mConEquation;

        if (_uiRewardStickers.Length != 0)
        {
            var curState = refMonGoal.CurUImGoalState;
            var rewardNum = refMonGoal.RewardNum;

            // Only the first RewardNum stickers show the goal's state; the rest get HIDE, which
            // deactivates them.
            for (int i = 0; i < _uiRewardStickers.Length; i++)
            {
                if (i < rewardNum)
                {
                    _uiRewardStickers[i].InitSticker(curState);
                }
                else
                {
                    _uiRewardStickers[i].InitSticker(UIMgState.HIDE);
                }
            }
        }
    }

    private void OnEnable()
    {
        if (!_label_MGoalDesc.gameObject.activeSelf)
            _label_MGoalDesc.gameObject.SetActive(true);

        if (refScrollView != null)
        {
            // The handler is added on enable and removed in OnDisable, so repeated enabling never
            // stacks handlers. The direct call sets visibility right away instead of waiting for
            // the first scroll.
            refScrollView.GetComponent<UIPanel>().onClipMove += CheckOutOfMaskAreaOnScroll;
            CheckOutOfMaskAreaOnScroll(refScrollView.GetComponent<UIPanel>());
        }
    }

    private void OnDisable()
    {
        if (refScrollView != null)
        {
            refScrollView.GetComponent<UIPanel>().onClipMove -= CheckOutOfMaskAreaOnScroll;
        }
    }

    /// <summary>
    /// The description is hidden when the row's local Y minus 100 is above clipOffset.y or below
    /// clipOffset.y minus the panel height. With clipOffset.y 0 and height 400, a row at 150 is
    /// hidden (0 &lt; 50), a row at -200 is shown, and a row at -350 is hidden (-400 &gt; -450).
    /// </summary>
    private void CheckOutOfMaskAreaOnScroll(UIPanel panel)
    {
        Vector2 clippingOffset = panel.clipOffset;

        if (clippingOffset.y < transform.localPosition.y - 100)
        {
            _label_MGoalDesc.gameObject.SetActive(false);
            return;
        }

        if (clippingOffset.y - panel.height > transform.localPosition.y - 100)
        {
            _label_MGoalDesc.gameObject.SetActive(false);
            return;
        }

        _label_MGoalDesc.gameObject.SetActive(true);
    }

    private string ReplaceKeywordInMgCondition(string mgCondition)
    {
        // | : 모든 길드요구를 만족해야 함
        if (mgCondition.Contains('|'))
        {
            // Each segment becomes the sprite name of the icon at the same index, so the string
            // needs at least as many segments as there are icons.
            var mGoalState = mgCondition.Split('|');
            for (int i = 0; i < _uiCampMConStateIcon.Length; i++)
            {
                _uiCampMConStateIcon[i].gameObject.SetActive(true);
                _uiCampMConStateIcon[i].spriteName = mGoalState[i];
            }

            _label_MGoalCurState2.gameObject.SetActive(false);

            // The main label shows only the delimiter itself, between the icons.
            return $"{'|'}";
        }

        // < : 한쪽 길드만 요구를 만족하면 됨 (+N,spritename)
        // > : 한쪽 길드만 충족하면 됨 (+N,spritename)
        // = : 진탕에 + | x
        var keys = new List<char>() { '<', '>', '=' };
        // Keys are tried in the order '<', '>', '=' and the first one present wins.
        foreach (var key in keys)
        {
            if (mgCondition.Contains(key))
            {
                var mGoalState = mgCondition.Split(key);

                string leftNess = "";

                for (int i = 0; i < _uiCampMConStateIcon.Length; i++)
                {
                    // A segment of the form N,sprite shows +N in the second label, placed on the
                    // left (-52) for the first segment or on the right (52) otherwise. If several
                    // segments carry a number, the last one sets both text and position. For
                    // example, 3,a<b shows icons a and b with +3 on the left and returns '<'.
                    if (mGoalState[i].Contains(','))
                    {
                        string[] splitStringWithN = new[] { "", "" };

                        splitStringWithN = mGoalState[i].Split(',');
                        leftNess = "+" + splitStringWithN[0];
                        mGoalState[i] = splitStringWithN[1];
                        _label_MGoalCurState2.transform.localPosition = new Vector3(i == 0 ? -52 : 52, _label_MGoalCurState2.transform.localPosition.y, 0);

                    }
                    _uiCampMConStateIcon[i].gameObject.SetActive(true);
                    _uiCampMConStateIcon[i].spriteName = mGoalState[i];
                }

                _label_MGoalCurState2.gameObject.SetActive(true);
                _label_MGoalCurState2.text = leftNess;
                return $"{key}";
            }
        }

        // 구분자가 없음
        foreach (var sprite in _uiCampMConStateIcon)
        {
            sprite.gameObject.SetActive(false);
        }
        _label_MGoalCurState2.gameObject.SetActive(false);

        // With no delimiter, the raw string goes to the main label and every icon and the second
        // label are hidden.
        return mgCondition;
    }
}
