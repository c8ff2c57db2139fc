/*
 * Shows the collection tab that lists dialogue events by theme. ShowTab wires the theme buttons,
 * unlocking those below RecordDataManager's current theme count, then opens that current theme's
 * list. UpdateDiagList moves the focus highlight, hides every pooled row and refills rows from the
 * table data for the chosen theme. It spawns new rows from the hidden template only when the pool
 * is too small. Rows whose event has occurred become playable; the rest are disabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICollectionDialogues : TabMenuBase
{
    [SerializeField]
    private UILabel _textThemeTitle;
    [SerializeField]
    private List<UICollectionThemeItem> _listThemeItems;
    [SerializeField]
    private UICollectionDiagItem _refColDiagItem;
    [SerializeField]
    private UIGrid _gridDiagList;
    [SerializeField]
    private UIScrollView _scrollViewDiagList;

    private List<UICollectionDiagItem> _colDiagItems = new List<UICollectionDiagItem>();

    /// <summary>
    /// -1 means no theme is shown yet. Theme numbers are 1-based, so UpdateDiagList skips
    /// unfocusing while this is not positive.
    /// </summary>
    private int _curThemeNo = -1;

    [SerializeField]
    private GameObject _containerRight;

    public void Init()
    {
        // The template row stays hidden; CreateDiagItem spawns rows from it.
        _refColDiagItem.gameObject.SetActive(false);
    }

    public void ShowTab()
    {
        InitThemeItems();

        UpdateDiagList(RecordDataManager.Instance.CurThemeNum);
        gameObject.SetActive(true);
    }

    public override void HideTab()
    {
        gameObject.SetActive(false);
    }

    private void InitThemeItems()
    {
        for (int i = 0; i < _listThemeItems.Count; i++)
        {
            // Item i (0-based) is unlocked when i is below CurThemeNum. With CurThemeNum 2, items
            // 0 and 1 get click callbacks and theme numbers 1 and 2, and the rest are disabled.
            if (i < RecordDataManager.Instance.CurThemeNum)
            {
                var targetThemeNo = i;
                System.Action<int> clickCallback = (int x) =>
                {
                    Debug.Log(string.Format("{0} 번 테마를 실행", x));
                    UpdateDiagList(x);
                };
                _listThemeItems[i].SetThemeItem(targetThemeNo + 1, clickCallback);
            }
            else
            {
                _listThemeItems[i].SetThemeItem(i + 1, null);
                _listThemeItems[i].SetDisabled();
            }
        }
    }

    private void UpdateDiagList(int selectThemeNo)
    {
        Debug.Log(string.Format("{0} 번 테마를 실행", selectThemeNo));

        // _curThemeNo is 1-based, so theme 3 maps to list index 2.
        if (_curThemeNo > 0)
        {
            _listThemeItems[_curThemeNo - 1].SetFocused(false);
        }

        _listThemeItems[selectThemeNo - 1].SetFocused(true);

        // Rows become active again only through SetDiagItem, so pooled rows beyond the new theme's
        // list length stay hidden.
        HideDiagList();

        List<InnEventData> innDiags = TableDataManager.Instance.GetAllInnEventDataForCollection(selectThemeNo);

        if (innDiags.Count > 0)
        {
            for (int i = 0; i < innDiags.Count; i++)
            {
                UICollectionDiagItem diagItem;

                if (i >= _colDiagItems.Count)
                {
                    diagItem = CreateDiagItem().GetComponent<UICollectionDiagItem>();
                    _colDiagItems.Add(diagItem);
                }
                else
                {
                    diagItem = _colDiagItems[i];
                }

                if (RecordDataManager.Instance.IsOccuredEvent(innDiags[i].uName))
                {
                    diagItem.SetDiagItem(Localization.Get(innDiags[i].strTitle), innDiags[i]);
                }
                else
                {
                    diagItem.SetDisabled();
                }
            }

            _gridDiagList.Reposition();
        }

        _curThemeNo = selectThemeNo;

        // Resets the scroll view to its start, so a new theme's list opens at the top.
        _scrollViewDiagList.SetDragAmount(0, 0, false);

        // When the right container has an alpha tween, replaying it from the beginning fades the
        // panel in again on each theme change.
        TweenAlpha tween = _containerRight.GetComponent<TweenAlpha>();
        if (tween != null)
        {
            tween.ResetToBeginning();
            tween.PlayForward();
        }

    }

    private Transform CreateDiagItem()
    {
        Transform tr = UILoader.Spawn(_refColDiagItem.gameObject);

        tr.transform.SetParent(_gridDiagList.transform);
        tr.transform.SetAsLastSibling();
        tr.transform.localScale = Vector3.one;

        return tr;
    }

    private void HideDiagList()
    {
        if (_colDiagItems.Count == 0)
        {
            return;
        }

        for (int i = _colDiagItems.Count - 1; i >= 0; --i)
        {
            _colDiagItems[i].gameObject.SetActive(false);
        }
    }
}
