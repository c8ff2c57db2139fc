/*
 * Runs the adventurer collection tab: a paged grid of character thumbnails for one camp and one
 * grade, plus a detail panel for the chosen character. Init must run first because it gathers the
 * thumbnail slots that all paging and selection index into. ShowTab and the page and grade
 * handlers rebuild the grid through ShowAdvThumbItems, which also picks the first visited
 * character as the default selection. UpdateDetail then focuses that slot and refills the detail
 * panel. _curIndexNo is a slot index on the current page, not a character index.
 */
using System;

using System.Collections.Generic;

using UnityEngine;
using UnityEngine.InputSystem;

public class UICollectionAdventurers : TabMenuBase
{
    [SerializeField] private UILabel _textTitle;
    [SerializeField] private UILabel _textDescription;
    [SerializeField] private UISprite _imgCampEmblem;
    [SerializeField] private UICollectionAdvSubTab[] _subTabs;
    [SerializeField] private UIGrid _gridList;
    [SerializeField] private UICollectionAdvDetail _containerRight;
    [SerializeField] private UIButton _btnShowPrevGroup;
    [SerializeField] private UIButton _btnShowNextGroup;

    // cached
    private List<UICollectionAdvThumbItem> _listAdvThumbItems = new List<UICollectionAdvThumbItem>();

    /// <summary>
    /// Pages count from 1. ShowTab and the grade handlers do not reset the page number, while
    /// _maxPageNum is recomputed on every rebuild.
    /// </summary>
    private int _curPageNo = 1;
    private int _maxPageNum = 1;

    /// <summary>
    /// -1 means no slot is selected.
    /// </summary>
    private int _curIndexNo = -1;
    private CampType _curCampType = CampType.SEASIDE;
    private CharacterGrade _curGradeTab = CharacterGrade.UNIQUE;

    public void Init()
    {
        // Every grid child must carry a UICollectionAdvThumbItem; the grid's child order becomes
        // the slot order used for paging.
        List<Transform> _childList = _gridList.GetChildList();
        for (int i = 0; i < _childList.Count; i++)
        {
            var refUIScheudleJob = _childList[i].GetComponent<UICollectionAdvThumbItem>();
            _listAdvThumbItems.Add(refUIScheudleJob);
        }

        _btnShowPrevGroup.gameObject.SetActive(false);
        _btnShowNextGroup.gameObject.SetActive(false);
    }

    void Start()
    {
    }

    /// <summary>
    /// DeselectItem runs before the rebuild so the old focus is cleared while _curIndexNo still
    /// names it. The rebuild then resets _curIndexNo, and UpdateDetail either shows the first
    /// visited character or hides the panel when the page has none.
    /// </summary>
    public void ShowTab(CampType campType)
    {
        gameObject.SetActive(true);
        _curCampType = campType;
        DeselectItem();
        InitAdvThumbItems();
        UpdateDetail(_curIndexNo);
    }

    public override void HideTab()
    {
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }
    private void InitAdvThumbItems()
    {
        _textDescription.text = (_curCampType == CampType.SEASIDE ? Localization.Get("STRSYS_UI_TERM_CAMP_SEASIDE") : Localization.Get("STRSYS_UI_TERM_CAMP_MOUNTAIN"));
        // Seaside uses emblem suffix "1" and every other camp uses "2".
        _imgCampEmblem.spriteName = "stage_campemblem_" + (_curCampType == CampType.SEASIDE ? "1" : "2");
        ShowAdvThumbItems();
    }

    private void ShowAdvThumbItems()
    {
        foreach (var btn in _subTabs)
        {
            btn.Set(_curGradeTab == btn.Grade);
        }

        // Only the selected grade tab's characters are listed; both lists exclude characters
        // outside the pool and those using the "unitDummy" skeleton.
        var tempUniqueCharDatas = TableDataManager.Instance.CharacterDatas.FindAll(x => x.grade == CharacterGrade.UNIQUE && x.camp == _curCampType && x.isNotInPool == false && x.spineName != "unitDummy");
        var tempRareCharDatas = TableDataManager.Instance.CharacterDatas.FindAll(x => x.grade == CharacterGrade.RARE && x.camp == _curCampType && x.isNotInPool == false && x.spineName != "unitDummy");

        var tempCharDatas = (_curGradeTab == CharacterGrade.RARE) ? tempRareCharDatas : tempUniqueCharDatas;

        // Focus is cleared before _curIndexNo is reset, otherwise the old slot would stay focused.
        DeselectItem();
        _curIndexNo = -1;

        // Example with 6 slots and 10 characters: _maxPageNum = 9 / 6 + 1 = 2. On page 2
        // startIndex is 6, so slots 0–3 show characters 6–9 and slots 4–5 are hidden; hasNext is
        // false because 10 is not greater than 12. With no characters, (-1) / 6 truncates to 0,
        // giving 1 page. At least one slot is required because the slot count is a divisor.
        int startIndex = (_curPageNo - 1) * _listAdvThumbItems.Count;
        _maxPageNum = (tempCharDatas.Count - 1) / _listAdvThumbItems.Count + 1;

        bool hasPrev = (_curPageNo == 1) ? false : true;
        bool hasNext = (tempCharDatas.Count > startIndex + _listAdvThumbItems.Count) ? true : false;

        UpdatePageButtons(hasPrev, hasNext);

        for (int i = 0; i < _listAdvThumbItems.Count; ++i)
        {
            int tempIndex = i + startIndex;
            if (tempIndex < tempCharDatas.Count)
            {
                // Characters not yet visited for the collection get a locked, unpressable
                // thumbnail and are never chosen as the default selection.
                if (RecordDataManager.Instance.HasVisitedInnForCollection(tempCharDatas[tempIndex].uName))
                {
                    // The callback receives the slot index i, which UpdateDetail uses directly to
                    // index _listAdvThumbItems.
                    Action<int> action = x => { UpdateDetail(x); };
                    _listAdvThumbItems[i].SetThumbItem(i, tempCharDatas[tempIndex].uName, action);

                    if (_curIndexNo == -1)
                        _curIndexNo = i;
                }
                else
                {
                    _listAdvThumbItems[i].SetThumbItem(i, "", null);
                    _listAdvThumbItems[i].SetDisabled();
                }
            }
            else
            {
                _listAdvThumbItems[i].Hide();
            }
        }
    }

    private void UpdatePageButtons(bool hasPrev, bool hasNext)
    {
        _btnShowPrevGroup.gameObject.SetActive(hasPrev);
        _btnShowNextGroup.gameObject.SetActive(hasNext);
    }

    /// <summary>
    /// Clears the old focus first. A valid slot is then focused, made NGUI's hovered and selected
    /// object, and shown in the detail panel with its fade tween restarted from the beginning.
    /// </summary>
    private void UpdateDetail(int selectNo)
    {
        DeselectItem();
        if (selectNo == -1)
        {
            HideDetail();
        }
        else
        {
            _listAdvThumbItems[selectNo].SetFocused(true);
            UICamera.hoveredObject = _listAdvThumbItems[selectNo].gameObject;
            UICamera.selectedObject = _listAdvThumbItems[selectNo].gameObject;

            _curIndexNo = selectNo;
            _containerRight.gameObject.SetActive(true);
            _containerRight.Show(_listAdvThumbItems[selectNo].RefUName);
            var tween = _containerRight.GetComponent<TweenAlpha>();
            if (tween != null)
            {
                tween.ResetToBeginning();
                tween.PlayForward();
            }
        }
    }

    private void DeselectItem()
    {
        if (_curIndexNo >= 0)
        {
            _listAdvThumbItems[_curIndexNo].SetFocused(false);
        }
    }

    private void HideDetail()
    {
        _containerRight.gameObject.SetActive(false);
    }

    #region UI Event
    /// <summary>
    /// Guards keep _curPageNo within 1 to _maxPageNum; each change rebuilds the page and its
    /// default selection.
    /// </summary>
    public void OnClick_ShowPrevGroup()
    {
        if (_curPageNo == 1)
        {
            return;
        }

        _curPageNo--;
        ShowAdvThumbItems();
    }

    public void OnClick_ShowNextGroup()
    {
        if (_curPageNo + 1 > _maxPageNum)
        {
            return;
        }

        _curPageNo++;
        ShowAdvThumbItems();
    }

    /// <summary>
    /// The rebuild has already set _curIndexNo to the first visited slot or to -1; the detail panel
    /// is refreshed only when a visited character exists.
    /// </summary>
    public void OnClick_ShowUniqueList()
    {
        _curGradeTab = CharacterGrade.UNIQUE;
        ShowAdvThumbItems();

        if (_curIndexNo != -1)
        {
            UpdateDetail(_curIndexNo);
        }
    }

    public void OnClick_ShowRareList()
    {
        _curGradeTab = CharacterGrade.RARE;
        ShowAdvThumbItems();

        if (_curIndexNo != -1)
        {
            UpdateDetail(_curIndexNo);
        }

    }

    /// <summary>
    /// Reads a scroll-like float: above 0.1 selects the unique list, below -0.1 the rare list, and
    /// values in between are ignored as a dead zone.
    /// </summary>
    private void OnChangeSubTab(InputAction.CallbackContext context)
    {
        float scrollValue = context.ReadValue<float>();

        if (scrollValue > 0.1f)
            OnClick_ShowUniqueList();
        else if (scrollValue < -0.1f)
            OnClick_ShowRareList();
    }
    #endregion
}
