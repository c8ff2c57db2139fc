using System.Collections.Generic;
using UnityEngine;

public abstract partial class GameTest
{
    /// <summary>Prefab content the inn's stay shows through: the checkout popup's guest panel (both camps' lists) with a
    /// used-facility row for each period before the night (morning, midday, evening) and the four labels of the day's
    /// income; the gold counter's gain label, hidden until a gain shows; the fame gain's effect.</summary>
    protected static void DressInnStay()
    {
        Carry<GetFameEffect>("Prefabs/Effects/VfxGetFame");
        var gold = Resources.Load<GameObject>("Prefabs/UI/Views/StageView").GetComponentInChildren<UIStatusGold>(true);
        GetField<UILabel>(gold, "_varGoldText").gameObject.SetActive(false);
        var popup = Resources.Load<InnCheckoutPopup>("Prefabs/UI/Popups/InnCheckoutPopup");
        foreach (string list in new[] { "_visitorListInForest", "_visitorListInSeaside" })
        {
            var panel = GetField<UICheckoutVisitor>(GetField<UICheckoutVisitorList>(popup, list), "_visitorPrefab");
            Grow(GetField<List<UICheckoutVisitorUsedFacilInfo>>(panel, "_usedFacilInfos"), 3);
            Grow(GetField<List<UILabel>>(panel, "_dayIncomeValues"), 4);
        }
    }

    static void Grow<T>(List<T> items, int count) where T : Component
    {
        while (items.Count < count) items.Add(Object.Instantiate(items[0], items[0].transform.parent));
    }
}
