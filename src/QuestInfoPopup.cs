/*
 * Shows one read-only card, either a quest or a happening case, in a popup built once from its
 * prefab. Each Show method hides the other card, fills its own and then opens the popup with the
 * given close callback.
 */
using System;
using UnityEngine;

/// <summary>
/// Shows the card of one quest or happening case on the stage, for reading only.
/// </summary>
public class QuestInfoPopup : FunctionPopupBase
{
    private static QuestInfoPopup _instance;
    public static QuestInfoPopup Instance
    {
        get
        {
            if (_instance == null)
            {
                // InitPopup hides the new popup until a Show call opens it.
                _instance = CreateWindow<QuestInfoPopup>("Prefabs/UI/Popups/QuestInfoPopup", null);
            }
            return _instance;
        }
    }

    [SerializeField] private UIHappeningCardBase _hpnCard;
    [SerializeField] private UIQuestCardBase _questCard;

    public void InitPopup()
    {
        gameObject.SetActive(false);
    }

    public void ShowHpnInfo(HappeningCase hpnCase, Action callbackClose)
    {
        // A null case returns before Show, so the popup stays shut and callbackClose never runs.
        if (hpnCase == null) return;

        _questCard.gameObject.SetActive(false);
        _hpnCard.gameObject.SetActive(true);
        _hpnCard.SetHpnCaseInfo(hpnCase);

        Show(callbackClose);
    }

    public void ShowQuestInfo(Quest quest, Action callbackClose = null)
    {
        if (quest == null) return;

        _hpnCard.gameObject.SetActive(false);
        _questCard.gameObject.SetActive(true);
        _questCard.SetQuestInfo(quest);

        Show(callbackClose);
    }

    /// <summary> Close button. </summary>
    public void OnClickClose()
    {
        Close();
    }
}
