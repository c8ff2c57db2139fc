/*
 * Fills a row of cost slots and a row of effect icons for a happening item or a quest's rewards,
 * then lays out the grids. Each public setter rebuilds _effectIconInfos from scratch through one
 * of the two Init methods, which append four-string entries keyed 0, 1, 2 in order. The icon loops
 * then hand entry j to icon j and show the first Count icons. When _isInResultPopup is set, the
 * quest and plain effect setters leave icons hidden and OnEnable reveals them one by one, so data
 * must be filled before the object is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIHappeningEffectGroup : MonoBehaviour
{
    public UIWidgetContainer _costGrid;
    public UIWidgetContainer _costGrid2;
    public GameObject _wisp;
    public UILabel _costWisp;
    public GameObject _gold;
    public UILabel _costGold;
    public UISprite _imgRightaway;
    public UIWidgetContainer _effectGrid;
    /// <summary>
    /// The decision setter uses three cost slots, indexed 0 to 2; CostLabels[i] carries the amount
    /// shown with CostImgs[i].
    /// </summary>
    public UISprite[] CostImgs;
    public UILabel[] CostLabels;
    public UILabel _workDuration;
    /// <summary>
    /// Each icon shows one _effectIconInfos entry; both Init loops stop at this array's length, so
    /// no entry is built for a missing icon.
    /// </summary>
    public UIHappeningEffectIcon[] _refEffectIcon;
    /// <summary>
    /// When true, icons are hidden on fill and appear one at a time as the object is enabled,
    /// instead of all at once.
    /// </summary>
    public bool _isInResultPopup;

    [SerializeField]
    private int _costInfoPaddingX = -12;

    [SerializeField]
    private int _costInfoPaddingXNarrow = -20;

    [SerializeField]
    private int _maxEffectTableWidth = 480;

    /// <summary>
    /// Set when an effect's icon is "notUse"; it stops the effect Init from adding its placeholder
    /// icon when nothing else is shown.
    /// </summary>
    private bool isNoIcon;
    /// <summary>
    /// Keys are insertion indexes, so they run from 0 to Count-1; each value holds the icon sprite,
    /// value text, turn text and tooltip text.
    /// </summary>
    private Dictionary<int, string[]> _effectIconInfos;

    public void SetHappeningEffectForDecision(HappeningItem refHpnItem)
    {
        _effectIconInfos = new Dictionary<int, string[]>();
        isNoIcon = false;

        var hasCost = refHpnItem.HasCost;
        var workDuration = CommonMethods.ConvertStrTurnInfoToInt(refHpnItem.StrDuration);
        var realCostInfo = 0;
        if (hasCost)
        {
            _workDuration.text = workDuration.ToString();
            // A zero duration means the item resolves at once, so the right-away image replaces
            // the duration number.
            _imgRightaway.gameObject.SetActive(workDuration == 0);
            _workDuration.gameObject.SetActive(workDuration != 0);

            // This item is forced into slot 0 with the KIPFEL icon and the amount of its first
            // cost, while slots 1 and 2 are hidden; it counts as one shown cost.
            if (refHpnItem.UName == "hpnS_t06w4_vacation_choice1")
            {
                // 설문의뢰 시급하지 않음은 1코스트 이므로 강제세팅하여 0번째 코스트에 강제로 삽입
                for (var i = 1; i < 3; i++)
                {
                    CostImgs[i].gameObject.SetActive(false);
                }
                CostImgs[0].gameObject.SetActive(true);
                CostImgs[0].spriteName = DICommonResourceNames.GetSpriteHpnCostIconName_CostType((int)CostType.KIPFEL);
                CostLabels[0].gameObject.SetActive(false);
                var (_, num) = refHpnItem.SelectCostTypeAndValue(1);
                CostLabels[0].text = num.ToString();
                realCostInfo++;
            }
            else
            {
                // Slot i reads cost number i+1; a slot with no type or a zero amount is hidden and
                // not counted, so costs (type A 5, NONE, type B 0) show only slot 0 and leave
                // realCostInfo at 1.
                for (var i = 0; i < 3; i++)
                {
                    (CostType costType, int num) = refHpnItem.SelectCostTypeAndValue(i + 1);
                    if (costType == CostType.NONE || num == 0)
                    {
                        CostImgs[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        CostImgs[i].gameObject.SetActive(true);
                        CostImgs[i].spriteName = DICommonResourceNames.GetSpriteHpnCostIconName_CostType((int)costType);
                        // Staff worker costs show the icon alone; the amount is still written to
                        // the hidden label.
                        if (CommonMethods.IsStaffWorker(costType))
                        {
                            CostLabels[i].gameObject.SetActive(false);
                            
                        }
                        else
                        {
                            CostLabels[i].gameObject.SetActive(true);
                        }
                            
                        CostLabels[i].text = num.ToString();
                        realCostInfo++;
                    }
                }
            }
        }
        else
        {
            // 모든 COST 아이템 숨기기
            for (int i = 0; i < 3; i++)
            {
                CostImgs[i].gameObject.SetActive(false);
            }
            // 고쳐짐 여부 라벨과 숫자 모두 숨기기
            _workDuration.gameObject.SetActive(false);
            // 즉시 완료 이미지 보여주기
            _imgRightaway.gameObject.SetActive(true);
        }
        // Effect 초기화
        InitEffectIconInfosFromHpnEffect(refHpnItem, false);

        // Every icon is hidden first and gets new data if its index is below Count; TryGetValue
        // always succeeds there because the keys are contiguous from 0.
        for (int j = 0; j < _refEffectIcon.Length; j++)
        {
            _refEffectIcon[j].gameObject.SetActive(false);
            if (j < _effectIconInfos.Count
                && _effectIconInfos.TryGetValue(j, out string[] value))
            {
                _refEffectIcon[j].SetHappeningEffectIcon(value);
            }
        }

        // The decision view shows the filled icons right away, whatever _isInResultPopup says.
        for (int i = 0; i < _refEffectIcon.Length; i++)
        {
            if (i < _effectIconInfos.Count)
            {
                _refEffectIcon[i].gameObject.SetActive(true);
            }
        }
        if (_costGrid2 != null)
        {
            // realCostInfo counts the visible cost slots and is at most 3; only a full row
            // switches to the narrow cell width.
            if (realCostInfo < 3)
            {
                RepositionCostGrid(_costInfoPaddingX);
            }
            else
            {
                RepositionCostGrid(_costInfoPaddingXNarrow);
            }
        }

        RepositionDirectly();
    }

    public void SetHappeningEffect(HappeningItem refHpnItem, bool isShowResult)
    {
        _effectIconInfos = new Dictionary<int, string[]>();
        isNoIcon = false;

        // The result flag picks IconOnResult over IconOnDecision and the result-state value text.
        InitEffectIconInfosFromHpnEffect(refHpnItem, isShowResult);

        // 이펙트 아이콘들 초기화
        for (int j = 0; j < _refEffectIcon.Length; j++)
        {
            _refEffectIcon[j].gameObject.SetActive(false);
            if (j < _effectIconInfos.Count
                && _effectIconInfos.TryGetValue(j, out string[] value))
            {
                _refEffectIcon[j].SetHappeningEffectIcon(value);
                // In a result popup the icon stays hidden here, and PlayEffectIconAppear shows it
                // when the object is enabled.
                if (!_isInResultPopup)
                {
                    _refEffectIcon[j].gameObject.SetActive(true);
                }
            }
        }
        if (!_isInResultPopup)
        {
            RepositionDirectly();
        }
    }

    public void SetQuestReward(Quest refQuest)
    {
        _effectIconInfos = new Dictionary<int, string[]>();
        isNoIcon = false;

        InitEffectIconInfosFromQuest(refQuest);
        for (int j = 0; j < _refEffectIcon.Length; j++)
        {
            _refEffectIcon[j].gameObject.SetActive(false);
            if (j < _effectIconInfos.Count
                && _effectIconInfos.TryGetValue(j, out string[] value))
            {
                _refEffectIcon[j].SetHappeningEffectIcon(value);
                if(!_isInResultPopup)
                {
                    _refEffectIcon[j].gameObject.SetActive(true);
                }
            }
        }
        if (!_isInResultPopup)
        {
            RepositionDirectly();
        }
    }

    private void OnEnable()
    {
        // Unity stops coroutines when the object is disabled, so each enable restarts the
        // staggered reveal from the first icon.
        if (_isInResultPopup)
        {
            StartCoroutine(PlayEffectIconAppear(0.15f));
        }
        else
        {
            RepositionDirectly();
        }
    }

    private IEnumerator PlayEffectIconAppear(float delayTime)
    {
        for (var i = 0; i < _refEffectIcon.Length; i++)
        {
            // The null guard covers an enable before any setter has run, which reveals nothing.
            // With three entries and a 0.15 s delay, the icons appear at 0, 0.15 and 0.30 s, and
            // the grid re-lays out after each one.
            if (i < (_effectIconInfos?.Count ?? 0))
            {
                _refEffectIcon[i].gameObject.SetActive(true);
                var grid = _effectGrid.GetComponent<UIGrid>();
                if (grid != null)
                {
                    grid.Reposition();
                }
                var table = _effectGrid.GetComponent<UITable>();
                if (table != null)
                {
                    table.Reposition();
                }
                yield return new WaitForSeconds(delayTime);
            }
        }
        yield break;
    }

    /// <summary>
    /// Re-lays out both cost containers and the effect container; each may carry a UIGrid, a
    /// UITable or both, and a container with neither is left alone.
    /// </summary>
    private void RepositionDirectly()
    {
        // 가로 방향 중앙 정렬
        if (_costGrid2 != null)
        {
            var grid = _costGrid2.GetComponent<UIGrid>();
            if (grid != null)
            {
                grid.Reposition();
            }
            var table = _costGrid2.GetComponent<UITable>();
            if (table != null)
            {
                table.Reposition();
            }
        }
        if (_costGrid != null)
        {
            var grid = _costGrid.GetComponent<UIGrid>();
            if (grid != null)
            {
                grid.Reposition();
            }
            var table = _costGrid.GetComponent<UITable>();
            if (table != null)
            {
                table.Reposition();
            }
        }
        if (_effectGrid != null)
        {
            var grid = _effectGrid.GetComponent<UIGrid>();
            if (grid != null)
            {
                grid.Reposition();
            }
            var table = _effectGrid.GetComponent<UITable>();
            if (table != null)
            {
                table.Reposition();

                // Only a UITable is measured: at the default 480 limit, a table 520 wide shrinks
                // to 0.9 scale, while one exactly 480 wide stays at full size.
                if (table.tableWidth > _maxEffectTableWidth)
                {
                    _effectGrid.transform.localScale = Vector3.one * 0.9f;
                }
                else
                {
                    _effectGrid.transform.localScale = Vector3.one;
                }
            }
        }
    }

    // 0 : -12
    // 3 : -20
    private void RepositionCostGrid(int width)
    {
        // Only a UIGrid on _costGrid2 takes the new cell width; callers check _costGrid2 for null
        // before calling.
        var grid = _costGrid2.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.cellWidth = width;
            grid.Reposition();
        }
    }

    private void InitEffectIconInfosFromQuest(Quest refQuest)
    {
        QuestReward[] result;

        // 빈 값 제거한 채 보여줄 수 있도록
        if (_isInResultPopup)
        {
            // The result popup takes its rewards from the result list and other views take the
            // success rewards; Array.FindAll drops null entries.
            if (refQuest?.RewardsOnResult == null) return;
            result = Array.FindAll(refQuest.RewardsOnResult, _ => _ != null);
            if (result == null) return;
        }
        else
        {
            if (refQuest?.GetRewardsInfo(QuestDoneType.SUCCESS) == null) return;
            result = Array.FindAll(refQuest.GetRewardsInfo(QuestDoneType.SUCCESS), _ => _ != null);
            if (result == null) return;
        }

        string tmpIconName = "";
        string tmpFeverValue = "";
        string tmpTurnInfo = "";
        string tmpTextContent = "";

        // The loop runs by reward index up to the icon count, so skipped rewards still use up
        // positions. With 4 icons and 5 rewards whose first has no icon, only rewards 1 to 3 are
        // added.
        for (int i = 0; i < _refEffectIcon.Length; i++)
        {
            if (result.Length > i && result[i] != null)
            {
                tmpIconName = result[i].IconName;
                if(!string.IsNullOrEmpty(tmpIconName))
                {
                    // Value text appears only for rewards whose exact runtime type is one of those
                    // listed; subclasses do not match.
                    tmpFeverValue = (result[i].GetType() == typeof(QuestReward_DoubtValue)
                        || result[i].GetType() == typeof(QuestReward_Fame)
                        || result[i].GetType() == typeof(QuestReward_Gold)
                        || result[i].GetType() == typeof(QuestReward_Gold))
                        ? result[i].QuestResultParam : "";

                    // An empty turn text parses to 0 in the icon, which hides its turn counter.
                    tmpTurnInfo = "";
                    tmpTextContent = result[i].L10N_DescForToolTip;
                }
                else
                {
                    if (tmpIconName == "notUse")
                    {
                        isNoIcon = true;
                    }
                    continue;
                }

                var tmpArr = new string[] { tmpIconName, tmpFeverValue, tmpTurnInfo, tmpTextContent };
                _effectIconInfos.Add(_effectIconInfos.Count, tmpArr);
            }
        }
    }

    private void InitEffectIconInfosFromHpnEffect(HappeningItem refHpnItem, bool isForResultState)
    {
        if (refHpnItem == null)
        {
            return;
        }

        // 두 개의 케이스를 체크하여 보여줘야 함. 다른 기믹이라 두 개 처리
        if (refHpnItem.HasResultB && !isForResultState)
        {
            Debug.Log("HappeningEffect의 두 케이스를 보여줘야 하는 경우이다");
            // In the decision view, an item with a second result gets this single placeholder and
            // none of its own effects.
            var tmpArr = new string[] { "h_hpn_unknown", "", "0", Localization.Get("tooltip_hpnSolved") };
            _effectIconInfos.Add(_effectIconInfos.Count, tmpArr);
            // 임시로 아이콘 보여주기
            return;
        }
        // 문제 효과 2개 처리
        HappeningEffect[] hpnEffects = refHpnItem.HpnEffects;
        HappeningEffect tmpReceptibleEffect = refHpnItem.ReceptibleBonusEffect;

        List<HappeningEffect> totalEffect = new List<HappeningEffect>();
        if (hpnEffects != null)
        {
            foreach (var effect in hpnEffects)
            {
                if (effect != null)
                {
                    totalEffect.Add(effect);
                }
            }
        }
        // The receptible effect is added only when present, after the other effects.
        if (tmpReceptibleEffect != null)
        {
            totalEffect.Add(tmpReceptibleEffect);
        }

        // With no effects at all the method returns before the placeholder step, leaving zero
        // entries.
        if (totalEffect.Count == 0)
        {
            return;
        }

        // 준비된 아이콘의 최대치만큼만 for문 돌아야 함
        string tmpIconName = "";
        string tmpFeverValue = "";
        string tmpTurnInfo = "";
        string tmpTextContent = "";

        // As in the quest path, skipped effects still count against the icon limit.
        for (int i = 0; i < _refEffectIcon.Length; i++)
        {
            if (totalEffect.Count > i && totalEffect[i] != null)
            {
                tmpIconName = (isForResultState == false) ? totalEffect[i].IconOnDecision : totalEffect[i].IconOnResult;
                // The literal string "null" is skipped like a real null, and "notUse" is skipped
                // and also sets isNoIcon.
                if (tmpIconName != null && tmpIconName != "null" && tmpIconName != "notUse")
                {
                    tmpFeverValue = (totalEffect[i].NeedShowValue == true) ? totalEffect[i].HpnEffectResultParam(isForResultState) : "";
                    // The turn text is always "0", so effect icons never show a turn counter.
                    tmpTurnInfo = "0";
                    tmpTextContent = totalEffect[i].L10N_DescForToolTip;
                }
                else
                {
                    if (tmpIconName == "notUse")
                    {
                        isNoIcon = true;
                    }
                    continue;
                }

                var tmpArr = new string[] { tmpIconName, tmpFeverValue, tmpTurnInfo, tmpTextContent };
                _effectIconInfos.Add(_effectIconInfos.Count, tmpArr);
            }
        }

        // 아무도 없을 경우 임시 처리
        // 문제효과가 있었는데 아무 힌트도 없어야 하는 게 있기 때문에
        // 보여줄 게 하나도 없어서 관광하는 경우가 없게 만들기
        if (_effectIconInfos.Count == 0 && isNoIcon == false)
        {
            Debug.Log("문제수습 전용 보조효과 만들어서 사용하게 고칠 것");
            // This runs when effects existed but none had a usable icon and none was "notUse"; one
            // solved placeholder is shown instead.
            var tmpArr = new string[] { "h_hpn_solved", "", "0", Localization.Get("tooltip_hpnSolved") };
            _effectIconInfos.Add(_effectIconInfos.Count, tmpArr);
        }
    }

    /// <summary>
    /// Hides the icons without clearing _effectIconInfos, so a later enable in a result popup
    /// reveals the same entries again.
    /// </summary>
    public void HideAllEffectIcons()
    {
        for (int i = 0; i < _refEffectIcon.Length; i++)
        {
            _refEffectIcon[i].gameObject.SetActive(false);
        }
    }
}
