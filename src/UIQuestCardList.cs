/*
 * Holds the quest cards, parenting each one into an essential or an optional table. It keeps the
 * layout and background size in step with the live card list. CreateQuestCardObj spawns a card and
 * registers a callback that drops the card from _items and lays the list out again.
 * RepositionCardGrid plays the draw for cards not yet shown and repositions the tables, but only
 * while the list is active, so ShowList activates the list before laying it out.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIQuestCardList : MonoBehaviour
{
    private List<UIQuestCard> _items = new List<UIQuestCard>();
    public List<UIQuestCard> Items { get { return _items; } }

    private List<Transform> _questCardObjs = new List<Transform>();

    public GameObject _questCardObject;
    public UITable tableAll;
    public UITable tableEssential;
    public UITable tableOptional;
    public GameObject optionalList;

    [SerializeField] UISprite _questBg;
    [SerializeField] TweenScale _tweenPointing;

    private void Awake()
    {
        // Hides every child already under the essential table, then hides the list itself.
        for (int i = 0, max = tableEssential.transform.childCount; i < max; ++i)
        {
            Transform child = tableEssential.transform.GetChild(i);
            child.gameObject.SetActive(false);
        }

        gameObject.SetActive(false);
    }

    public GameObject CreateQuestCardObj(Quest refQuest)
    {
        var obj = UILoader.Spawn(_questCardObject);

        if (refQuest.IsEssential)
        {
            obj.transform.SetParent(tableEssential.transform);
        }
        else
        {
            obj.transform.SetParent(tableOptional.transform);
        }

        obj.transform.SetAsLastSibling();

        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = new Vector3(0, 0, 0);
        obj.transform.localRotation = Quaternion.identity;

        UIQuestCard item = obj.GetComponent<UIQuestCard>();

        _items.Add(item);
        item.SetCallback(() => 
        {
            _items.Remove(item);
            RepositionCardGrid();
        });

        // The draw call here passes false. Cards whose IsAppeared is still false get
        // PlayCardDraw(true) on the next reposition.
        item.PlayCardDraw(false);
        return obj.gameObject;
    }

    public void RepositionCardGrid()
    {
        if (!gameObject.activeSelf)
            return;

        foreach (var item in _items)
        {
            if (!item.IsAppeared)
                item.PlayCardDraw(true);
        }

        if (tableEssential.transform.childCount != 0)
        {
            tableEssential.Reposition();
        }

        // The optional section is shown only when its table has children.
        if (tableOptional.transform.childCount != 0)
        {
            optionalList.SetActive(true);
            tableOptional.Reposition();
        }
        else
        {
            optionalList.SetActive(false);
        }

        tableAll.Reposition();
        // The background is 56 units taller than the whole table; for example, a table height of
        // 300 gives 356.
        _questBg.height = (int)tableAll.tableHeight + 56;
    }

    public void ClearUIQuestCards()
    {
        // _items가 바뀔 수 있기 때문에 뒤에서 부터 삭제하여 인덱스 변동을 방지
        for (int i = _items.Count - 1; i >= 0; i--)
        {
            _items[i].ClearQuestItem();
        }

        gameObject.SetActive(false);
    }

    public void EnableQuestCards(bool doEnable)
    {
        // Cards without a quest are skipped; every other card refreshes its UI.
        foreach (UIQuestCard uiQuestCard in _items)
        {
            if (uiQuestCard.RefQuestItem == null)
            {
                continue;
            }

            uiQuestCard.UpdateCardUI();
        }
    }

    public void ShowList()
    {
        gameObject.SetActive(true);

        RepositionCardGrid();
    }

    public void HideList()
    {
        gameObject.SetActive(false);
    }

    public void EmphasizeQuestCards()
    {
        _tweenPointing.ResetToBeginning();
        _tweenPointing.PlayForward();
    }

    private Transform GetSpareItem()
    {
        if (_questCardObjs.Count <= _items.Count)
            return null;

        return _questCardObjs[_items.Count];
    }
}
