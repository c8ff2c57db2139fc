/*
 * Pages through gallery images in fixed-size pages of thumbnail slots and shows one image
 * full-size on request. ShowTab keeps the usable gallery entries, sorts them by index, computes
 * the page count and draws page 1. NavigatePage fills each slot with an unlocked entry or disables
 * it. Paging comes from the navigation buttons or from Pan and PanX input bound while enabled.
 * ShowImageDetail loads an image and, once it has loaded, binds Cancel to HideImageDetail, which
 * unbinds Cancel and puts hover back on the opened slot.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

public class UICollectionGallery : TabMenuBase
{
    [SerializeField]
    private List<UICollectionGalleryItem> _listGalleryItems;
    [SerializeField]
    private UIDialogueImageLoader _eventCG;
    [SerializeField]
    private GameObject _descriptionPanel;
    [SerializeField]
    private UIButton[] _buttonPageNavigations;
    [SerializeField]
    private UILabel _labelPageNum;

    private int _currentPageNum = 1;
    private int _maxPageNum = 1;
    /// <summary>
    /// Set when an image load starts and cleared in its completion callback. HideImageDetail
    /// returns early meanwhile, so closing can't cut into a load.
    /// </summary>
    private bool _isImgLoading = false;
    /// <summary>
    /// Slot index of the opened image on the current page, or -1 when none is open. Used to put
    /// hover back on that slot after closing.
    /// </summary>
    private short _currentIndex = -1;
    private List<CollectionGalleryData> _refAllCGDatas = new List<CollectionGalleryData>();
    public bool IsImageViewing 
    {
        get
        {
            // The popup reads this to block tab switching and to send Cancel to HideImageDetail.
            return _eventCG.gameObject.activeSelf;
        }
    }

    public void Init()
    {

    }

    public override void ShowTab()
    {
        // InitializeData
        InitListItems();

        gameObject.SetActive(true);
    }

    public override void HideTab()
    {
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        // Bound in OnEnable and removed in OnDisable, so paging input acts only while this tab is
        // active. PanX is bound only if a joystick is present, and OnDisable checks the same
        // condition.
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Pan").performed += OnNavigatePage;

        if (Joystick.current != null)
        {
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("PanX").performed += OnNavigatePageOnJoystick;
        }
    }

    private void OnDisable()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Pan").performed -= OnNavigatePage;

        if (Joystick.current != null)
        {
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("PanX").performed -= OnNavigatePageOnJoystick;
        }
    }

    private void InitListItems()
    {
        List<CollectionGalleryData> usableCGList = TableDataManager.Instance.ColGalleryDatas.FindAll(x => x.isNotUse == false);

        // order by index
        List<CollectionGalleryData> reloadedList = usableCGList.OrderBy(y => y.index).ToList<CollectionGalleryData>();

        _currentPageNum = 1;

        // Ceiling division. With 9 slots, 20 entries give (19 / 9) + 1 = 3 pages. 0 entries give
        // (-1 / 9) + 1 = 1 page, because integer division truncates toward zero.
        _maxPageNum = (reloadedList.Count - 1) / _listGalleryItems.Count + 1;

        _refAllCGDatas = reloadedList;

        NavigatePage(_currentPageNum);
    }

    private void NavigatePage(int pageNum)
    {
        int curPageListIndex = 0;
        // With 9 slots, page 2 covers entries 9 to 17. Slots past the list's end are disabled.
        int startIndexOnList = (pageNum - 1) * _listGalleryItems.Count;

        for(int i = startIndexOnList; i < startIndexOnList + _listGalleryItems.Count; i++)
        {
            bool isUnlockedItem = false;
            if (i >= _refAllCGDatas.Count)
            {
                isUnlockedItem = false;
            }
            else
            {
                isUnlockedItem = RecordDataManager.Instance.HasUnlockedGallery(_refAllCGDatas[i].uid);
            }

            if (isUnlockedItem)
            {
                CollectionGalleryData myData = _refAllCGDatas[i];

                // UICollectionGalleryItem invokes this with its stored uid when pressed, which
                // opens that image.
                System.Action<int> clickCallback = (int x) =>
                {
                    Debug.Log(string.Format("{0} 이미지를 실행", x));
                    ShowImageDetail(x);
                };

                _listGalleryItems[curPageListIndex].SetItem(myData.uid, myData.imgThumbnail, clickCallback);
            }
            else
            {
                _listGalleryItems[curPageListIndex].SetItem(0, "", null);
                _listGalleryItems[curPageListIndex].SetDisabled();
            }

            curPageListIndex += 1;
        }

        // Navigation buttons are enabled only when the entries exceed one page.
        if(_refAllCGDatas.Count <= _listGalleryItems.Count)
        {
            foreach(UIButton btn in _buttonPageNavigations)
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

        // Hover moves to the first slot after each page change.
        UICamera.hoveredObject = _listGalleryItems[0].gameObject;
    }

    private void ShowImageDetail(int refUID)
    {
        // Returns while an image is already showing, so repeated presses don't start a second
        // load.
        if (IsImageViewing)
        {
            return;
        }

        var cgData = TableDataManager.Instance.FindCGData(refUID);
        string generatedComment = Localization.Get("STRSYS_UI_COLLECTION_ILLUSTRATOR") + Localization.Get(cgData.strIllustrator);

        _isImgLoading = true;
        _eventCG.SetSpriteAndComment(cgData.fileName, generatedComment, 0.15f
            , () =>
            {
                _descriptionPanel.SetActive(true);
                _isImgLoading = false;
                // Cancel is bound only after loading finishes; HideImageDetail removes the
                // binding.
                Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed += OnCancelImage;
            });

        // Finds the slot on the current page that holds the uid. _currentIndex is left unchanged
        // if no slot matches.
        for (short i = 0; i < _listGalleryItems.Count; i++)
        {
            if (_listGalleryItems[i].RefItemUID == refUID)
            {
                _currentIndex = i;
                break;
            }
        }
    }

    public void HideImageDetail()
    {
        if (_isImgLoading)
        {
            return;
        }

        // 1. description on -> off
        _descriptionPanel.SetActive(false);

        // 2. fade out
        // callback hover set CG next
        _eventCG.FadeOutAndHide(0.1f
            , () =>
            {
                // Runs after the fade-out. Hover returns to the opened slot, then the index resets
                // to -1.
                if (_currentIndex != -1 && _currentIndex < _listGalleryItems.Count)
                {
                    UICamera.hoveredObject = _listGalleryItems[_currentIndex].gameObject;
                }

                _currentIndex = -1;
            });

        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed -= OnCancelImage;
    }

    public void ClickToNavigateNext()
    {
        // Stops at the last page. The button and input paths share these bounds.
        if (_currentPageNum + 1 > _maxPageNum)
        {
            return;
        }

        NavigatePage(_currentPageNum + 1);
    }

    public void ClickToNavigatePrev()
    {
        if(_currentPageNum - 1 < 1)
        {
            return;
        }

        NavigatePage(_currentPageNum - 1);
    }

    private void OnNavigatePage(InputAction.CallbackContext context)
    {
        Vector2 value = context.ReadValue<Vector2>();

        // Dead zone of 0.1 on the x axis, so small or purely vertical Pan input is ignored.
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

    private void OnCancelImage(InputAction.CallbackContext context)
    {
        HideImageDetail();
    }
}
