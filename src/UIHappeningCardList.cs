using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The happening cards of the stage, left of the skill cards. Cards are spawned from one prefab,
/// ordered by creation (card n answers key "Num{n}") and leave the list when they clear.
/// </summary>
public class UIHappeningCardList : MonoBehaviour
{
    [SerializeField] private GameObject _hpnCardObject;
    [SerializeField] private UIGrid _gridCards;
    /// <summary> How far the list rises while the decision popup is open. </summary>
    [SerializeField] private float _offsetYOnDecisionPopup = 300f;
    [SerializeField] private float _durationMove = 0.2f;

    private readonly List<UIHappeningCard> _items = new List<UIHappeningCard>();
    public List<UIHappeningCard> Items => _items;

    private float _barPosX;
    private float _baseY;
    private bool _isRaised;

    private void Awake()
    {
        _barPosX = transform.localPosition.x;
        _baseY = transform.localPosition.y;
    }

    public GameObject CreateHpnCardObj()
    {
        Transform obj = UILoader.Spawn(_hpnCardObject);
        obj.SetParent(_gridCards.transform);
        obj.SetAsLastSibling();
        obj.localScale = Vector3.one;
        obj.localPosition = Vector3.zero;
        obj.localRotation = Quaternion.identity;

        UIHappeningCard item = obj.GetComponent<UIHappeningCard>();
        _items.Add(item);
        // A card takes itself out of the list when it clears.
        item.SetCallback(() =>
        {
            _items.Remove(item);
            RepositionCardGrid(PhaseManager.Instance.CurrentType);
        });

        return obj.gameObject;
    }

    /// <summary>
    /// Draws the cards not drawn yet and lines them up leftward from the bar, first card leftmost.
    /// In the Move phase the cards are also linked for key navigation.
    /// </summary>
    public void RepositionCardGrid(PhaseType phaseType)
    {
        float cellWidth = _gridCards.cellWidth;
        for (int i = 0; i < _items.Count; i++)
        {
            UIHappeningCard card = _items[i];
            if (!card.WasPlayed) card.PlayCardDraw(true);

            Vector3 dest = new Vector3(-cellWidth * (_items.Count - i - 0.5f), 0f, 0f);
            TweenPosition.Begin(card.gameObject, _durationMove, dest);

            if (phaseType == PhaseType.Move && card.GetComponent<UIKeyNavigationIfNotDialogue>() != null)
            {
                card.SetKeyNavigation(_items[Mathf.Max(0, i - 1)].gameObject, _items[Mathf.Min(_items.Count - 1, i + 1)].gameObject);
            }
        }
    }

    /// <summary>
    /// Turns the cards on or off for clicking (the Move phase turns them on).
    /// </summary>
    public void EnableHpnCards(bool doEnable)
    {
        foreach (UIHappeningCard card in _items)
        {
            if (card.RefHpnCase != null) card.ActivateCard(doEnable);
        }
    }

    public void UpdateHpnCardsUIState()
    {
        foreach (UIHappeningCard card in _items)
        {
            if (card.RefHpnCase != null) card.UpdateCardUI();
        }
    }

    /// <summary>
    /// Clears every card; each one leaves the list through its callback.
    /// </summary>
    public void ClearHpnCardsWhenQuickLoad()
    {
        for (int i = _items.Count - 1; i >= 0; i--)
        {
            _items[i].ClearHpnCase();
        }
        _items.Clear();
    }

    /// <summary>
    /// The first card that can be clicked, or null.
    /// </summary>
    public GameObject GetFirstActivatedCardObj()
    {
        UIHappeningCard card = _items.Find(x => x.RefHpnCase != null && x.hpnCardButton.isEnabled);
        return card != null ? card.gameObject : null;
    }

    /// <summary>
    /// With a gamepad, puts the focus back on the card of the case.
    /// </summary>
    public void HoverHpnCardButton(HappeningCase hpnCase)
    {
        if (hpnCase == null || !Managers.Instance.IsCurrentDeviceGamepad) return;

        UIHappeningCard card = _items.Find(x => x.RefHpnCase == hpnCase && x.hpnCardButton.isEnabled);
        if (card != null) UICamera.hoveredObject = card.gameObject;
    }

    /// <summary>
    /// World position of the case's card (by case name), or zero when it has none.
    /// </summary>
    public Vector3 GetHpnCardPos(string hpnCaseUName)
    {
        UIHappeningCard card = _items.Find(x => x.RefHpnCase != null && x.RefHpnCase.UName == hpnCaseUName);
        return card != null ? card.transform.position : Vector3.zero;
    }

    /// <summary>
    /// Width the cards take at the skill row's scale: one cell each.
    /// </summary>
    public float GetListWidthByPhase(float moveGridScale)
    {
        return _items.Count * _gridCards.cellWidth * moveGridScale;
    }

    /// <summary>
    /// Scales the list with the skill row and puts its right end at the bar.
    /// </summary>
    public void SetListScaleAndPos(float scale, float barPosX)
    {
        _barPosX = barPosX;
        TweenScale.Begin(gameObject, _durationMove, Vector3.one * scale);
        MoveList();
    }

    /// <summary>
    /// Raises the list above the decision popup while it is open, and lowers it back after.
    /// </summary>
    public void SetPositionByDecisionPopup(bool isOpened)
    {
        _isRaised = isOpened;
        MoveList();
    }

    private void MoveList()
    {
        float y = _baseY + (_isRaised ? _offsetYOnDecisionPopup : 0f);
        TweenPosition.Begin(gameObject, _durationMove, new Vector3(_barPosX, y, transform.localPosition.z));
    }
}
