/*
 * Shows two paged lists of mementos, trophies (CHAP) and gifts (ADV), with a detail panel for the
 * focused item. InitMementosData must run before ShowTab: it builds one dictionary per list from
 * table and record data and writes the owned/total counts. ShowTab opens the trophy list.
 * InitListItems sets the page count for the chosen list. NavigatePage fills the slots, then shows
 * the first unlocked item's details or hides the panel. Page and sub-tab changes come from
 * buttons, edge-slot key navigation and input bound while enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.U2D;

public class UICollectionMementos : TabMenuBase
{
    [SerializeField]
    private UIToggle[] _toggleTab;
    [SerializeField]
    private UILabel[] _textItemNumbers;
    [SerializeField]
    private List<UICollectionGalleryItem> _listItems;
    [SerializeField]
    private GameObject _containerRight;
    [SerializeField]
    private SpriteRenderer _colIllustSprite;
    [SerializeField]
    private SpriteAtlas _atlasCollection;
    [SerializeField]
    private UILabel _labelItemName;
    [SerializeField]
    private UILabel _labelItemDesc;
    [SerializeField]
    private UILabel _labelItemExtraDesc;
    [SerializeField]
    private UICharacterThumb _charThumb;
    [SerializeField]
    private UIButton[] _buttonPageNavigations;
    [SerializeField]
    private UILabel _labelPageNum;

    private int _currentPageNum = 1;
    private int _maxPageNum = 1;

    private MementoType _currentTab;

    /// <summary>
    /// Keyed by the memento's index cast to byte and holding the data plus an unlocked flag. A
    /// duplicate index makes Add throw. NavigatePage indexes into Values as a list, so page order
    /// follows the dictionary's enumeration order.
    /// </summary>
    private Dictionary<byte, (MementoData, bool)> _dictTrophyData;
    private Dictionary<byte, (MementoData, bool)> _dictGifts;

    public void Init()
    {
        for (int i = 0; i < _listItems.Count; i++)
        {
            // Left move
            if (i % 4 == 0)
            {
                EventDelegate.Add(
                _listItems[i].gameObject.AddComponent<UIKeyNavigationOnPages>().onEventLeft
                , ClickToNavigatePrev
                , false);
            }

            // Right move
            if (i % 4 == 3)
            {
                EventDelegate.Add(
                _listItems[i].gameObject.AddComponent<UIKeyNavigationOnPages>().onEventRight
                , ClickToNavigateNext
                , false);
            }
        }
    }

    public void InitMementosData()
    {
        InitReferenceDictTrophy();
        InitReferenceDictGift();

        // The trophy count comes from the current theme, not from the dictionary flags. The gift
        // count is the number of unlocked gift entries.
        _textItemNumbers[0].text = string.Format("{0}/{1}", CountOwnedTrophies, _dictTrophyData.Count);
        _textItemNumbers[1].text = string.Format("{0}/{1}", CountOwnedGifts, _dictGifts.Count);
    }

    public override void ShowTab()
    {
        ClickTabTrophy();

        gameObject.SetActive(true);
    }

    private void OnEnable()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Pan").performed += OnNavigatePage;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("SubTab").performed += OnChangeSubTab;

        if (Joystick.current != null)
        {
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("PanX").performed += OnNavigatePageOnJoystick;
        }
    }

    private void OnDisable()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Pan").performed -= OnNavigatePage;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("SubTab").performed -= OnChangeSubTab;

        if (Joystick.current != null)
        {
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("PanX").performed -= OnNavigatePageOnJoystick;
        }
    }

    private void InitReferenceDictTrophy()
    {
        _dictTrophyData = new Dictionary<byte, (MementoData, bool)>();

        List<MementoData> listTotalMementoTrophyData = TableDataManager.Instance.GetValidTrophyDatas;

        // Each trophy exists in three variants, subIndex 1 to 3. The three filtered lists are
        // matched by position i, so they need the same length and the same order.
        List<MementoData> listAdd3Datas = listTotalMementoTrophyData.FindAll(x => x.subIndex == 3);
        List<MementoData> listAdd2Datas = listTotalMementoTrophyData.FindAll(x => x.subIndex == 2);
        List<MementoData> listAdd1Datas = listTotalMementoTrophyData.FindAll(x => x.subIndex == 1);

        // Entries below CurThemeNum - 1 count as earned chapters. With CurThemeNum 3, i = 0 and 1
        // look up their unlocked variant, and later entries are added locked.
        int maxCount = RecordDataManager.Instance.CurThemeNum;

        for (int i = 0; i < listAdd3Datas.Count; i++)
        {
            byte key = (byte)listAdd3Datas[i].index;

            if (i < maxCount - 1)
            {
                // Variants are checked in the order 1, 2, 3, and the first unlocked one is stored.
                // The key always comes from the subIndex-3 item.
                if (RecordDataManager.Instance.HasUnlockedMemento(listAdd1Datas[i].uid))
                {
                    _dictTrophyData.Add(key, (listAdd1Datas[i], true));
                }
                else if (RecordDataManager.Instance.HasUnlockedMemento(listAdd2Datas[i].uid))
                {
                    _dictTrophyData.Add(key, (listAdd2Datas[i], true));
                }
                else if (RecordDataManager.Instance.HasUnlockedMemento(listAdd3Datas[i].uid))
                {
                    _dictTrophyData.Add(key, (listAdd3Datas[i], true));
                }
                else
                {
                    Debug.Log("Invalid RecordData about UnlockedMemento");
                    // An earned chapter with no unlocked variant is logged and added as locked,
                    // using the subIndex-3 data.
                    _dictTrophyData.Add(key, (listAdd3Datas[i], false));
                }
            }
            else
            {
                _dictTrophyData.Add(key, (listAdd3Datas[i], false));
            }

        }
    }

    private void InitReferenceDictGift()
    {
        _dictGifts = new Dictionary<byte, (MementoData, bool)>();
        List<MementoData> listGifts = TableDataManager.Instance.GetValidGiftDatas;

        foreach (MementoData curData in listGifts)
        {
            byte key = (byte)curData.index;
            // Gifts are unlocked only by record data, with no theme limit.
            bool isSucceeded = RecordDataManager.Instance.HasUnlockedMemento(curData.uid);

            _dictGifts.Add(key, (curData, isSucceeded));
        }
    }

    private int CountOwnedTrophies
    {
        // One trophy per completed theme, so CurThemeNum 1 gives 0 owned.
        get { return RecordDataManager.Instance.CurThemeNum - 1;}
    }

    private int CountOwnedGifts
    {
        get { return _dictGifts.Values.Count(x => x.Item2); }
    }

    public override void HideTab()
    {
        gameObject.SetActive(false);
    }

    private void InitListItems(MementoType targetMementoType)
    {
        // Any type other than CHAP selects the gift dictionary.
        int targetListcount = targetMementoType == MementoType.CHAP ? _dictTrophyData.Count : _dictGifts.Count;

        _currentPageNum = 1;

        // Ceiling division, as in the gallery. With 8 slots, 13 entries give (12 / 8) + 1 = 2
        // pages, and an empty list still gives 1 page.
        _maxPageNum = (targetListcount - 1) / _listItems.Count + 1;
        _currentTab = targetMementoType;

        NavigatePage(_currentPageNum);
    }

    private void NavigatePage(int pageNum)
    {
        // Rebuilt from the dictionary on every page change, using the flags set in
        // InitMementosData.
        List<(MementoData, bool)> targetDatas = _currentTab == MementoType.CHAP ? _dictTrophyData.Values.ToList() : _dictGifts.Values.ToList();

        int curPageListIndex = 0;
        int startIndexOnList = (pageNum - 1) * _listItems.Count;
        int firstValidIndex = -1;

        for (int i = startIndexOnList; i < startIndexOnList + _listItems.Count; i++)
        {
            // Only unlocked entries get a callback. Locked entries and slots past the end are
            // disabled and show no thumbnail.
            if (i < targetDatas.Count && targetDatas[i].Item2)
            {
                if (firstValidIndex == -1)
                {
                    // Remembers the first unlocked entry on the page, so its details open
                    // automatically.
                    firstValidIndex = i;
                }

                MementoData curData = targetDatas[i].Item1;

                System.Action<int> clickCallback = (int x) =>
                {
                    ShowItemDetail(x);
                };

                _listItems[curPageListIndex].SetItem(curData.uid, curData.imgThumbnail, clickCallback);
            }
            else
            {
                _listItems[curPageListIndex].SetItem(0, "", null);
                _listItems[curPageListIndex].SetDisabled();
            }

            curPageListIndex += 1;
        }

        // Navigation buttons are enabled only when the list spans more than one page.
        if (targetDatas.Count <= _listItems.Count)
        {
            foreach (UIButton btn in _buttonPageNavigations)
            {
                btn.enabled = false;
            }
        }
        else
        {
            foreach (UIButton btn in _buttonPageNavigations)
            {
                btn.enabled = true;
            }
        }

        // set current page number
        _currentPageNum = pageNum;
        _labelPageNum.text = string.Format("{0} / {1}", _currentPageNum, _maxPageNum);

        // A page with no unlocked entries hides the detail panel and clears every slot's focus.
        if (firstValidIndex != -1)
        {
            ShowItemDetail(targetDatas[firstValidIndex].Item1.uid);
        }
        else
        {
            HideItemDetail();
        }
    }

    private void HideItemDetail()
    {
        _containerRight.gameObject.SetActive(false);

        foreach (UICollectionGalleryItem item in _listItems)
        {
            item.SetFocused(false);
        }
    }

    private void ShowItemDetail(int refUID)
    {
        MementoData itemData = TableDataManager.Instance.FindMementoData(refUID);

        _labelItemName.text = Localization.Get(itemData.strName);
        _labelItemDesc.text = Localization.Get(itemData.strDesc);


        if (itemData.mementoType == MementoType.CHAP)
        {
            // For chapter mementos, extraData holds a chapter number, and int.Parse throws if it
            // is not numeric. The text is "#", the number, a space and the localized chapter name.
            string strLocation = TableDataManager.Instance.GetStrKey_Chapter(int.Parse(itemData.extraData));
            _labelItemExtraDesc.text = string.Concat("#", itemData.extraData, " ", Localization.Get(strLocation));

            _charThumb.gameObject.SetActive(false);
        }
        else if(itemData.mementoType == MementoType.ADV)
        {
            // For ADV mementos, extraData is a character uName. It supplies both the name in the
            // title format and the portrait thumbnail.
            string characterStrName = TableDataManager.Instance.FindCharacterData(itemData.extraData).StrName;
            _labelItemExtraDesc.text = string.Format(Localization.Get(itemData.GetStrTitleByAdv), Localization.Get(characterStrName));

            _charThumb.gameObject.SetActive(true);
            _charThumb.SetCharacterThumbnailByUName(itemData.extraData);
        }

        _colIllustSprite.sprite = _atlasCollection.GetSprite(itemData.imgFileName);

        // focused setting
        _containerRight.gameObject.SetActive(false);
        _containerRight.gameObject.SetActive(true);

        // Focus and hover go to the slot holding refUID, and all other slots lose focus. If no
        // slot on the page holds it, none is focused.
        foreach (UICollectionGalleryItem item in _listItems)
        {
            if(item.RefItemUID == refUID)
            {
                UICamera.hoveredObject = item.gameObject;
                item.SetFocused(true);
            }
            else
            {
                item.SetFocused(false);
            }
        }
    }

    public void ClickTabTrophy()
    {
        InitListItems(MementoType.CHAP);

        _toggleTab[0].Set(true, true);
    }

    public void ClickTabGift()
    {
        InitListItems(MementoType.ADV);

        _toggleTab[1].Set(true, true);
    }

    public void ClickToNavigateNext()
    {
        if (_currentPageNum + 1 > _maxPageNum)
        {
            return;
        }

        NavigatePage(_currentPageNum + 1);
    }

    public void ClickToNavigatePrev()
    {
        if (_currentPageNum - 1 < 1)
        {
            return;
        }

        NavigatePage(_currentPageNum - 1);
    }

    #region Input Events
    private void OnNavigatePage(InputAction.CallbackContext context)
    {
        Vector2 value = context.ReadValue<Vector2>();

        if (value.x > 0.1f)
        {
            ClickToNavigateNext();
        }
        else if (value.x < -0.1f)
        {
            ClickToNavigatePrev();
        }
    }

    private void OnNavigatePageOnJoystick(InputAction.CallbackContext context)
    {
        float value = context.ReadValue<float>();

        if (value > 0.1f)
        {
            ClickToNavigateNext();
        }
        else if (value < -0.1f)
        {
            ClickToNavigatePrev();
        }
    }

    private void OnChangeSubTab(InputAction.CallbackContext context)
    {
        // Positive SubTab input selects trophies and negative input selects gifts. Each switch
        // rebuilds the list from page 1.
        float value = context.ReadValue<float>();

        if (value > 0.1f)
        {
            ClickTabTrophy();
        }
        else if (value < -0.1f)
        {
            ClickTabGift();
        }
    }
    #endregion
}
