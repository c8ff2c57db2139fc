using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One camp's column of the checkout popup: a panel per guest checking out today, which slide
/// away together when the player moves on.
/// </summary>
public class UICheckoutVisitorList : MonoBehaviour
{
    [SerializeField] private UIGrid _gridVisitors;
    [SerializeField] private UICheckoutVisitor _visitorPrefab;
    /// <summary> How far and how fast the panels leave. </summary>
    [SerializeField] private Vector3 _outOffset = new Vector3(0f, 1200f, 0f);
    [SerializeField] private float _outDuration = 0.4f;
    [SerializeField] private float _outInterval = 0.05f;

    private readonly List<UICheckoutVisitor> _visitorPanels = new List<UICheckoutVisitor>();
    private readonly List<Vector3> _panelPositions = new List<Vector3>();
    private CampType _campType;
    private int _numOfShown;
    private int _numOfMoving;

    public bool IsCharactersMoving => _numOfMoving > 0;

    /// <summary>
    /// Makes one panel per bed of the camp's rooms on the board, all empty.
    /// </summary>
    public void MakeCheckoutVistorInfosAndInitData(CampType campType)
    {
        _campType = campType;

        int numOfBeds = 0;
        foreach (RoomTile room in InnTileManager.Instance.RoomTilesOnBoardOrderByUID(campType))
        {
            numOfBeds += room.Capacity;
        }
        EnsurePanels(numOfBeds);

        ResetAllCheckoutCharacters();
    }

    /// <summary>
    /// Fills the panels with the camp's guests ready to check out.
    /// </summary>
    public void Init()
    {
        _numOfMoving = 0;
        List<CharacterInStage> visitors = CharacterManager.Instance.Characters.FindAll(x => x.Camp == _campType && x.ReadyToCheckOut);
        EnsurePanels(visitors.Count);

        _numOfShown = visitors.Count;
        for (int i = 0; i < _visitorPanels.Count; i++)
        {
            bool isUsed = i < visitors.Count;
            _visitorPanels[i].gameObject.SetActive(isUsed);
            if (isUsed) _visitorPanels[i].InitVisitorInfo(visitors[i]);
            else _visitorPanels[i].SetEmpty();
        }

        _gridVisitors.Reposition();
        _panelPositions.Clear();
        foreach (UICheckoutVisitor panel in _visitorPanels)
        {
            _panelPositions.Add(panel.transform.localPosition);
        }
    }

    /// <summary>
    /// Slides the shown panels away one after another; the callback runs when the last is gone,
    /// or at once when there is none.
    /// </summary>
    public void PlayCheckoutCharactersOut(Action callbackFinish)
    {
        if (_numOfShown == 0)
        {
            callbackFinish?.Invoke();
            return;
        }

        _numOfMoving = _numOfShown;
        for (int i = 0; i < _numOfShown; i++)
        {
            UICheckoutVisitor panel = _visitorPanels[i];
            TweenPosition tween = TweenPosition.Begin(panel.gameObject, _outDuration, panel.transform.localPosition + _outOffset);
            tween.delay = i * _outInterval;
            tween.SetOnFinished(() =>
            {
                panel.gameObject.SetActive(false);
                _numOfMoving--;
                if (_numOfMoving == 0) callbackFinish?.Invoke();
            });
        }
    }

    /// <summary>
    /// Empties and hides every panel and puts it back in place.
    /// </summary>
    public void ResetAllCheckoutCharacters()
    {
        _numOfShown = 0;
        _numOfMoving = 0;
        for (int i = 0; i < _visitorPanels.Count; i++)
        {
            _visitorPanels[i].SetEmpty();
            _visitorPanels[i].gameObject.SetActive(false);
            if (i < _panelPositions.Count) _visitorPanels[i].transform.localPosition = _panelPositions[i];
        }
    }

    private void EnsurePanels(int count)
    {
        while (_visitorPanels.Count < count)
        {
            UICheckoutVisitor panel = Instantiate(_visitorPrefab, _gridVisitors.transform);
            panel.transform.localScale = Vector3.one;
            _visitorPanels.Add(panel);
        }
    }
}
