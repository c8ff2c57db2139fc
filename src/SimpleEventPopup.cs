using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// At the end of the day, lays out one card per simple event drawn today.
/// </summary>
public class SimpleEventPopup : FunctionPopupBase
{
    private static SimpleEventPopup _instance;
    public static SimpleEventPopup Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = CreateWindow<SimpleEventPopup>("Prefabs/UI/Popups/SimpleEventPopup", null);
            }
            return _instance;
        }
    }

    [SerializeField] private UIGrid _gridCards;
    /// <summary> Card slots; more are cloned from the first when a day has more events. </summary>
    [SerializeField] private List<UISimpleEventCardBase> _cards = new List<UISimpleEventCardBase>();

    public void InitPopup()
    {
        gameObject.SetActive(false);
    }

    public void ShowSimpleEventPopup(List<SimpleEventItem> events, Action callbackClose)
    {
        int count = events?.Count ?? 0;
        while (_cards.Count < count && _cards.Count > 0)
        {
            _cards.Add(Instantiate(_cards[0], _gridCards.transform));
        }

        for (int i = 0; i < _cards.Count; i++)
        {
            bool isUsed = i < count;
            _cards[i].gameObject.SetActive(isUsed);
            if (isUsed)
            {
                _cards[i].SetCardInfo(events[i]);
            }
        }
        _gridCards.Reposition();

        Show(callbackClose);
    }

    /// <summary> Close button. </summary>
    public void OnClickClose()
    {
        Close();
    }
}
