using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// At the start of a turn, shows one page per quest and per noticed happening case drawn for the
/// turn. The button reads "next" until the last page, where it closes the popup.
/// </summary>
public class HappeningNoticePopup : FunctionPopupBase
{
    private static HappeningNoticePopup _instance;
    public static HappeningNoticePopup Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = CreateWindow<HappeningNoticePopup>("Prefabs/UI/Popups/HappeningNoticePopup", null);
            }
            return _instance;
        }
    }

    [SerializeField] private UIHappeningNoticeItem _hpnNoticeItem;
    [SerializeField] private UIQuestNoticeItem _questNoticeItem;
    [SerializeField] private UILabel _labelNextButton;

    /// <summary> Quests first, then happening cases. </summary>
    private readonly List<object> _notices = new List<object>();
    private int _curIndex;

    public void InitPopup()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// With nothing to tell, the callback runs at once and the popup stays closed.
    /// </summary>
    public void ShowTurnNoticePopup(Action callbackClose)
    {
        _notices.Clear();

        List<Quest> quests = QuestManager.Instance.JustDrawedQuests;
        if (quests != null)
        {
            _notices.AddRange(quests);
        }

        List<HappeningCase> hpnCases = HappeningCaseManager.Instance.JustDrawedHpnCases;
        if (hpnCases != null)
        {
            _notices.AddRange(hpnCases.FindAll(x => x.UseNoticePopup));
        }

        if (_notices.Count == 0)
        {
            callbackClose?.Invoke();
            return;
        }

        _curIndex = 0;
        Show(callbackClose);
        RefreshHpnNoticeBoard();
    }

    /// <summary> The page button: the next page, or closing on the last one. </summary>
    public void OnClickNext()
    {
        if (_curIndex < _notices.Count - 1)
        {
            _curIndex++;
            RefreshHpnNoticeBoard();
            return;
        }

        Close();
    }

    private void RefreshHpnNoticeBoard()
    {
        object notice = _notices[_curIndex];
        Quest quest = notice as Quest;

        _questNoticeItem.gameObject.SetActive(quest != null);
        _hpnNoticeItem.gameObject.SetActive(quest == null);

        if (quest != null)
        {
            _questNoticeItem.ReflectQuestInfo(quest, Vector3.zero);
        }
        else
        {
            _hpnNoticeItem.ReflectHpnCaseInfo((HappeningCase)notice, Vector3.zero);
        }

        bool isLast = _curIndex >= _notices.Count - 1;
        _labelNextButton.text = Localization.Get(isLast ? "STRSYS_UI_COMMON_CONFIRM" : "STRSYS_UI_COMMON_NEXT");
    }
}
