/*
 * Manages the stage's skill dock. It instantiates move, battle and Sara cards into three grids,
 * keeps them in parallel lists, wires keyboard and gamepad navigation between them and rescales
 * the dock per phase. The Create methods must run before the two key-navigation methods, since
 * both read the lists. ResizeSkillsByPhase combines the active grid widths with the width reported
 * by StageView's card list to tween the dock's position, scale and background width. It also
 * closes the Sara panel and clears hover and selection. The Sara panel is shown or hidden by
 * moving its grid, and _isOpenSaraSkillOption records which.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class UISkillCardList : MonoBehaviour
{
	#region Fields
	// 스킬 카드 목록 관리
	private List<UIMoveSkillCard> _moveSkillCards = new List<UIMoveSkillCard>();
	private List<UIBattleSkillCard> _battleSkillCards = new List<UIBattleSkillCard>();
    private List<UIMoveSkillCard> _saraSkillCards = new List<UIMoveSkillCard>();

    // 스킬 리스트 레이아웃 그리드
    [SerializeField] private GameObject moveSkillCardObj;
    [SerializeField] private GameObject battleSkillCardObj;
	public UIGrid moveSkillGrid;
	public UIGrid battleSkillGrid;
	public UIGrid saraSkillGrid;

    // 상위 객체
    [SerializeField] private GameObject _parentObj;

    // 도크 배경 이미지
    [SerializeField] private UISprite _imgDockBg;

    // 드로우 카드
    [SerializeField] private List<UIDrawSkillCard> _drawSkillCards;

    // 잠겨있음
    [SerializeField] private GameObject _lockedPanelForDrawSkill;

    /// <summary>
    /// True between ShowSaraSkillOption and the next HideSaraSkillOption; ToggleSaraSkillOption
    /// branches on it.
    /// </summary>
    private bool _isOpenSaraSkillOption = false;

    #endregion


    #region Properties
    /// <summary>
    /// These expose the live lists, not copies.
    /// </summary>
    public List<UIMoveSkillCard> MoveSkillCards => _moveSkillCards;
    public List<UIBattleSkillCard> BattleSkillCards => _battleSkillCards;
    public List<UIMoveSkillCard> SaraSkillCards => _saraSkillCards;

    public List<UIDrawSkillCard> DrawSkillCards => _drawSkillCards;

    public bool IsOpenSaraSkillOption => _isOpenSaraSkillOption;
    #endregion

    #region Method

    #region Unity Event
    /// <summary>
    /// Hides every child already under the move and battle grids, then parks the Sara grid
    /// off-screen, so only cards made later by the Create methods show.
    /// </summary>
    void Awake()
	{
        // 사용한 자식오브젝트 비활성화
        int wholeChildCount = moveSkillGrid.transform.childCount;
        for (int i = 0; i < wholeChildCount; i++)
        {
            moveSkillGrid.transform.GetChild(i).gameObject.SetActive(false);
        }
        for (int i = 0; i < battleSkillGrid.transform.childCount; i++)
        {
            battleSkillGrid.transform.GetChild(i).gameObject.SetActive(false);
        }

        // 사라 스킬 목록 나오지 않도록 처리
        HideSaraSkillOption();
    }
    #endregion

    /// <summary>
    /// Outside free mode, stages below 4 show the lock panel and hide the draw cards, and later
    /// stages hide the panel. In free mode the panel is left as it is. Every draw card is
    /// initialized either way.
    /// </summary>
    public void InitDrawCards()
    {
        if (! StageView.Instance.IsFreeMode)
        {
            if (RecordDataManager.Instance.CurStageNum < 4)
            {
                _lockedPanelForDrawSkill.SetActive(true);
                foreach(var card in _drawSkillCards)
                {
                    card.gameObject.SetActive(false);
                }
            }
            else
            {
                _lockedPanelForDrawSkill.SetActive(false);
            }
        }

        foreach (var card in _drawSkillCards)
        {
            card.InitCard();
        }
    }

    // 스킬 카드 생성
    public UIMoveSkillCard CreateSkillCardObj()
	{
        GameObject tmp_obj = Instantiate(moveSkillCardObj);
        UIMoveSkillCard tmp_script = tmp_obj.GetComponent<UIMoveSkillCard>();

        tmp_obj.transform.SetParent(moveSkillGrid.transform);
        _moveSkillCards.Add(tmp_script);

        // Puts the new card last among the grid's children, matching its place at the end of the
        // list.
        tmp_obj.transform.SetAsLastSibling();

        // The local transform is reset after parenting so the card starts at the grid origin with
        // unit scale and no rotation.
        tmp_obj.transform.localScale = Vector3.one;
        tmp_obj.transform.localPosition = Vector3.zero;
        tmp_obj.transform.localRotation = Quaternion.identity;

        // The key index is the count after the add, so it is 1-based: the first card gets 1 and
        // the third gets 3.
        tmp_script.SetSkillKeyInfo(_moveSkillCards.Count);
    
		return tmp_script;
    }

	/// <summary>
	/// Same steps as CreateSkillCardObj, but for the battle grid and list, with its own 1-based key
	/// index.
	/// </summary>
	public UIBattleSkillCard CreateBattleSkillCardObj()
	{
        GameObject tmp_obj = Instantiate(battleSkillCardObj);
        UIBattleSkillCard tmp_script = tmp_obj.GetComponent<UIBattleSkillCard>();

        tmp_obj.transform.SetParent(battleSkillGrid.transform);
        _battleSkillCards.Add(tmp_script);

        tmp_obj.transform.SetAsLastSibling();

        tmp_obj.transform.localScale = Vector3.one;
        tmp_obj.transform.localPosition = Vector3.zero;
        tmp_obj.transform.localRotation = Quaternion.identity;

        tmp_script.SetSkillKeyInfo(_battleSkillCards.Count);
        return tmp_script;
    }

    /// <summary>
    /// Uses the move card prefab under the Sara grid. It skips SetAsLastSibling and gives the card
    /// no key index.
    /// </summary>
    public UIMoveSkillCard CreateSaraSkillCardObj()
    {
        GameObject tmp_obj = Instantiate(moveSkillCardObj);
        UIMoveSkillCard tmp_script = tmp_obj.GetComponent<UIMoveSkillCard>();

        tmp_obj.transform.SetParent(saraSkillGrid.transform);
        _saraSkillCards.Add(tmp_script);

        tmp_obj.transform.localScale = Vector3.one;
        tmp_obj.transform.localPosition = Vector3.zero;
        tmp_obj.transform.localRotation = Quaternion.identity;

        tmp_script.SetSkillKeyInfoEmpty();
        return tmp_script;
    }

	/// <summary>
	/// Matches by reference and returns the first hit, or null when no card holds that skill.
	/// </summary>
	public UIMoveSkillCard GetUIMoveSkillCardBySkill(MoveSkill refMoveSkill)
	{
		foreach(var moveSkillCard in _moveSkillCards)
		{
			if(moveSkillCard.RefSkill == refMoveSkill)
			{
				return moveSkillCard;
			}
		}
		return null;
	}

    // 사라 스킬 레이아웃 표시
    public void ShowSaraSkillOption(Vector3 skillPosition)
	{
        // Places the panel 300 left of the given x at a fixed height of 176; for example, a skill
        // at x 500 opens it at x 200.
        saraSkillGrid.transform.localPosition = new Vector3(skillPosition.x - 300f, 176f, 0f);
        saraSkillGrid.Reposition();

        // The restart tween runs only if the grid carries that component.
        if (saraSkillGrid.GetComponent<TweenRestartOnEnable>() != null)
        {
            saraSkillGrid.GetComponent<TweenRestartOnEnable>().Play(true);
        }

        _isOpenSaraSkillOption = true;

        if(_saraSkillCards.Count > 0)
        {
            foreach(var card in _saraSkillCards)
            {
                card.SetButtonActive(true);
            }
        }

        UICamera.hoveredObject = _saraSkillCards[0].gameObject;
    }

    public void HideSaraSkillOption()
    {
        // Hiding keeps the x of the last show and only lowers the grid to y -480.
        saraSkillGrid.transform.localPosition = new Vector3(saraSkillGrid.transform.localPosition.x, -480f, 0f);
        _isOpenSaraSkillOption = false;

        if(_saraSkillCards.Count > 0)
        {
            foreach (var card in _saraSkillCards)
            {
                card.SetButtonActive(false);
            }
        }
    }

    public void ToggleSaraSkillOption(Vector3 skillPosition)
    {
        if(_isOpenSaraSkillOption)
        {
            HideSaraSkillOption();

            // Closing while skill mode is on also deselects the move skill.
            if(StageView.Instance.IsOnSkillMode)
            {
                SkillManager.Instance.DeselectMoveSkill();
            }
        }
        else
        {
            ShowSaraSkillOption(skillPosition);
        }
    }


    // 버튼 hover 처리
    public void HoverMoveSkillButton(MoveSkill moveSkill)
	{
        // Matches by UName and hovers the first match; with no match, hover is left unchanged.
        foreach(var skillCard in _moveSkillCards)
		{
            if(skillCard.RefSkill.UName == moveSkill.UName)
			{
                UICamera.hoveredObject = skillCard.gameObject;
                return;
            }
		}
    }

    public void HoverBattleSkillButton(BattleSkill battleSkill)
    {
        foreach (var skillCard in _battleSkillCards)
        {
            if (skillCard.RefSkill.UName == battleSkill.UName)
            {
                UICamera.hoveredObject = skillCard.gameObject;
                return;
            }
        }
    }

    public void HoverMoveSkillButtonByIndex(int targetIndex)
    {
        // Indexes at or past the count are ignored.
        if(targetIndex < _moveSkillCards.Count)
        {
            UICamera.hoveredObject = _moveSkillCards[targetIndex].gameObject;
        }
    }

    public void HoverBattleSkillButtonByIndex(int targetIndex)
    {
        if(targetIndex < _battleSkillCards.Count)
        {
            UICamera.hoveredObject = _battleSkillCards[targetIndex].gameObject;
        }
    }

    /// <summary>
    /// The first pass finds the first leader card's index, with 0 doubling as "none found", and the
    /// last non-leader index. The second pass gives each card two navigation targets taken from
    /// these.
    /// </summary>
    public void SetMoveSkillButtonsKeyNavigation()
    {
        int leaderSkillCardIndex, lastMoveSkillCardIndex;
        leaderSkillCardIndex = lastMoveSkillCardIndex = 0;
        for(int i=0; i<_moveSkillCards.Count; i++)
        {
            if (_moveSkillCards[i].RefSkill.GeneratorType == SkillGeneratorType.Leader)
            {
                if (leaderSkillCardIndex == 0)
                {
                    leaderSkillCardIndex = i;
                }
            }
            else
            {
                lastMoveSkillCardIndex = i;
            }
        }

        for (int i = 0; i < _moveSkillCards.Count; i++)
		{
            UIMoveSkillCard skillCard = _moveSkillCards[i];
            // Leader cards point to the first card and the first leader card.
            if(skillCard.RefSkill.GeneratorType == SkillGeneratorType.Leader)
            {
                skillCard.SetKeyNavigation(
                    _moveSkillCards[0].gameObject,
                    _moveSkillCards[leaderSkillCardIndex].gameObject
                );
            }
            else
            {
                // Other cards point to the first activated card of the StageView card list, or to
                // the first move card if there is none. Their second target is the first leader
                // card, or the last non-leader card when no leader was found.
                GameObject wisp2PlusObj = StageView.Instance.UIHpnCardList.GetFirstActivatedCardObj();
                skillCard.SetKeyNavigation(
                    wisp2PlusObj != null ? wisp2PlusObj : _moveSkillCards[0].gameObject,
                    _moveSkillCards[leaderSkillCardIndex != 0 ? leaderSkillCardIndex : lastMoveSkillCardIndex].gameObject
                );
            }
        }

        if (_saraSkillCards.Count > 0)
        {
            int saraLastCardInx = _saraSkillCards.Count - 1;
            for (int i = 0; i < _saraSkillCards.Count; i++)
            {
                // Sara cards form a row with clamped neighbours. With 3 cards, card 0 gets
                // previous 0 and next 1, and card 2 gets previous 1 and next 2; all of them share
                // the first and last card.
                _saraSkillCards[i].SetKeyNavigation(
                    _saraSkillCards[0].gameObject,
                    _saraSkillCards[saraLastCardInx].gameObject,
                    _saraSkillCards[(i > 0 ? i : 1) - 1].gameObject,
                    _saraSkillCards[i < saraLastCardInx ? i + 1 : saraLastCardInx].gameObject
                    );
            }
        }

        // Every draw card targets the last non-leader move card and the last draw card.
        foreach (var drawSkillCard in _drawSkillCards)
        {
            drawSkillCard.SetKeyNavigation(
                _moveSkillCards[lastMoveSkillCardIndex].gameObject,
                _drawSkillCards[_drawSkillCards.Count - 1].gameObject
                );
        }

        // On a gamepad, hover starts on the first activated card of the StageView card list, or
        // else on the first move card.
        if (Managers.Instance.IsCurrentDeviceGamepad)
        {
            if (StageView.Instance.UIHpnCardList.GetFirstActivatedCardObj())
            {
                UICamera.hoveredObject = StageView.Instance.UIHpnCardList.GetFirstActivatedCardObj();
            }
            else
            {
                HoverMoveSkillButtonByIndex(0);
            }
        }
    }

    /// <summary>
    /// Each battle card gets the first and last card, plus whether it is the last one.
    /// </summary>
    public void SetBatleSkillButtonsKeyNavigation()
    {
        for (int i = 0; i < _battleSkillCards.Count; i++)
        {
            _battleSkillCards[i].SetKeyNavigation(
                _battleSkillCards[0].gameObject,
                _battleSkillCards[_battleSkillCards.Count - 1].gameObject,
                i == _battleSkillCards.Count - 1
                );
        }
    }

    public void RepositionGrids()
    {
        moveSkillGrid.Reposition();
        battleSkillGrid.Reposition();
    }

    /// <summary>
    /// Counts children whose own active flag is set, regardless of their parents.
    /// </summary>
    private int CountActiveChildren(Transform parent)
    {
        int count = 0;
        for (int i = 0; i < parent.childCount; i++)
        {
            if (parent.GetChild(i).gameObject.activeSelf)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Scales the current phase's grid to 1.02 and the other to 0.85, or both to 0.85 outside Move
    /// and Battle. It enables only that phase's buttons, then shrinks the whole dock when its total
    /// width grows too large.
    /// </summary>
    public void ResizeSkillsByPhase(PhaseType type)
    {
        float durationTimeResizeSkill = 0.15f;

        float moveGridScale = 1.02f;
        float battleGridScale = 1.00f;

        float activatedGridScale = 1.02f;
        float deactivatedGridScale = 0.85f;

        bool activatedButtons = false;
        bool actiavetedBattleButtons = false;
               
        switch (type)
        {
            case PhaseType.Move:
                moveGridScale = activatedGridScale;
                battleGridScale = deactivatedGridScale;

                activatedButtons = true;
                actiavetedBattleButtons = false;
                break;
            case PhaseType.Battle:
                moveGridScale = deactivatedGridScale;
                battleGridScale = activatedGridScale;

                activatedButtons = false;
                actiavetedBattleButtons = true;
                break;
            default:
                moveGridScale = deactivatedGridScale;
                battleGridScale = deactivatedGridScale;

                activatedButtons = false;
                actiavetedBattleButtons = false;
                break;
        }

        // Widths count the spans between cells, so N active children span N-1 cell widths; for 5 cells of
        // 100 at scale 0.85 this gives 340.
        float battlePartWidth = battleGridScale * (CountActiveChildren(battleSkillGrid.transform) - 1) * battleSkillGrid.cellWidth;
        float movePartWidth = moveGridScale * (CountActiveChildren(moveSkillGrid.transform) - 1) * moveSkillGrid.cellWidth;

        // Width reported for the StageView card list at the move grid's scale. It counts toward
        // the total and shifts the dock's x.
        float hpnStartPosX = StageView.Instance.UIHpnCardList.GetListWidthByPhase(moveGridScale);
        float wholeWidthForSkill = battlePartWidth + movePartWidth + hpnStartPosX;

        float autoScale = 1f;

        // The total width picks a shrink factor: up to 1800 stays at 1, above 1800 to 1900 gives
        // 0.92, above 1900 to 2000 gives 0.85, and above 2000 gives 0.75. For example, 1950 gives
        // 0.85.
        if (wholeWidthForSkill > 1800f)
        {
            if(wholeWidthForSkill > 1900f)
            {
                if (wholeWidthForSkill > 2000f)
                {
                    autoScale = 0.75f;
                }
                else
                {
                    autoScale = 0.85f;
                }
            }
            else
            {
                autoScale = 0.92f;
            }
        }

        // For example, move 400, battle 300 and list 200 give 400 - (700 - 200)/2 = 150, which is
        // then multiplied by autoScale.
        float skillListPosX = movePartWidth - (battlePartWidth + movePartWidth - hpnStartPosX) / 2.0f;
        Vector3 destPos = new Vector3(skillListPosX * autoScale, this.transform.localPosition.y, this.transform.localPosition.z);
        TweenPosition.Begin(this.gameObject, durationTimeResizeSkill, destPos);

        // 바 조절
        float barPosX = (skillListPosX - movePartWidth - (moveSkillGrid.cellWidth / 2.0f)) * autoScale - 8f;
        // The bar x is the dock x minus the move part and half a move cell, scaled, minus 8. With
        // x 150, move 400, cell 100 and scale 1, it is (150 - 400 - 50) - 8 = -308.
        StageView.Instance.UIHpnCardList.SetListScaleAndPos(moveGridScale * autoScale, barPosX);

        // 그리드 사이즈 조절
        TweenScale.Begin(moveSkillGrid.gameObject, durationTimeResizeSkill, Vector3.one * moveGridScale * autoScale);
        // Grid scales include autoScale, so a 0.85 move grid under a 0.92 factor ends at 0.782.
        TweenScale.Begin(battleSkillGrid.gameObject, durationTimeResizeSkill, Vector3.one * battleGridScale * autoScale);

        // Draw cards follow the move phase's flag.
        foreach (var card in _drawSkillCards)
        {
            card.SetButtonActive(activatedButtons);
        }

        foreach (var card in _moveSkillCards)
        {
            card.SetButtonActive(activatedButtons);
        }

        foreach (var card in _battleSkillCards)
        {
            card.SetButtonActive(actiavetedBattleButtons);
        }
        // The background width tweens to the scaled total in half the resize time.
        TweenWidth.Begin(_imgDockBg, durationTimeResizeSkill * 0.5f, (int)(wholeWidthForSkill * autoScale));
        HideSaraSkillOption();

        // 비활성 상태에서 스킬 카드에 마우스 또는 키보드 입력을 받지 않도록 한다
        UICamera.selectedObject = null;
        UICamera.hoveredObject = null;
    }
    /// <summary>
    /// Null entries, such as destroyed cards, are skipped in all three lists.
    /// </summary>
    public void UpdateSkillCardUI()
    {
        foreach(var skillCard in _moveSkillCards)
		{
            if(skillCard != null)
			{
                skillCard.UpdateCardUI();
            }
		}
        
        foreach(var skillCard in _battleSkillCards)
		{
            if(skillCard != null)
			{
                skillCard.UpdateCardUI();
            }
		}

        foreach (var skillCard in _saraSkillCards)
        {
            if (skillCard != null)
            {
                skillCard.UpdateCardUI();
            }
        }
    }

    /// <summary>
    /// nType 0 searches move cards and 1 searches battle cards by UName. The loop does not stop at
    /// a hit, so the last match's world position wins; any other nType, or no match, returns the
    /// zero vector.
    /// </summary>
    public Vector3 GetSkillCardPos(int nType, string skillName)
    {
        Vector3 retPos = new Vector3(0, 0, 0);
        //스킬카드가 없는 경우 0을 리턴
        if (nType == 0) //이동
        {
            foreach (UIMoveSkillCard item in _moveSkillCards)
            {
                if (item != null)
                {
                    if (item.RefSkill.UName == skillName)
                    {
                        retPos = item.transform.position;
                    }
                }
            }
        }
        else if (nType == 1) //전투
        {
            foreach (UIBattleSkillCard item in _battleSkillCards)
            {
                if (item != null)
                {
                    if (item.RefSkill.UName == skillName)
                    {
                        retPos = item.transform.position;
                    }
                }
            }
        }

        return retPos;
    } 

    #endregion
}
