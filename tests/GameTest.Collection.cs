using System.Collections.Generic;
using UnityEngine;

/// <summary>The collection popup as the attic opens it.</summary>
public abstract partial class GameTest
{
    /// <summary>Scene content the collection popup's prefab has in the editor and its placeholder lacks: a button
    /// per tab, the keepsakes' two sub-tabs (their counters come with the lobby: DressLobbyView), the adventurers' six
    /// thumbnails on their grid and the detail's three records, story lines and favor marks; the gallery's and the videos'
    /// image views start hidden.</summary>
    protected static void DressCollectionPopup()
    {
        var popup = Carry<UICollectionPopup>("Prefabs/UI/Popups/CollectionPopup");
        var tabs = GetField<List<UITabButtonOnMenu>>(popup, "_tabButtons");
        while (tabs.Count < 6) tabs.Add(Part("UITabButtonOnMenu", popup.transform).GetComponent<UITabButtonOnMenu>());
        Fill<UIToggle>(popup.tabMementos, "_toggleTab", 2);
        Transform grid = GetField<UIGrid>(popup.tabAdventurers, "_gridList").transform;
        for (int i = 0; i < 6; i++) Part("UICollectionAdvThumbItem", grid).name = "thumb" + i;
        var detail = GetField<UICollectionAdvDetail>(popup.tabAdventurers, "_containerRight");
        Fill<UILabel>(detail, "labelRecords", 3);
        Fill<CharacterInfoStorySlot>(detail, "charStorySlots", 3);
        Fill<UISprite>(GetField<UICharacterFavorScore>(detail, "_favorScore"), "_imgFavorScore", (int)FavorRank.Size);
        GetField<UIDialogueImageLoader>(popup.tabGallery, "_eventCG").gameObject.SetActive(false);
        GetField<UIDialogueImageLoader>(popup.tabVideo, "_eventCG").gameObject.SetActive(false);
    }

    /// <summary>The lobby of a new game's week 2, its record set up first; then the attic's collection opened.
    /// The attic plays its second feedback when the collection closes.</summary>
    protected static UICollectionPopup OpenCollection(System.Action<RecordData> setup)
    {
        DressCollectionPopup();
        var lobby = Resources.Load<InnLobbyView>("Prefabs/UI/Views/InnLobbyView");
        Fill<MoreMountains.Feedbacks.MMFeedbacks>(GetField<InnAtticManager>(lobby, "_atticManager"), "_mmFeedbacks", 2);
        LobbyOfWeek(2, setup);
        InnAtticManager.Instance.OpenCollectionPopup();
        return UICollectionPopup.Instance;
    }

    /// <summary>The owner's array or list field of that name made count long, with placeholder parts (children of owner).</summary>
    protected static void Fill<T>(Component owner, string field, int count) where T : Object
    {
        object cur = GetField<object>(owner, field);
        var items = new List<T>((IEnumerable<T>)cur);
        while (items.Count < count)
        {
            GameObject part = typeof(T) == typeof(GameObject) ? new GameObject(field) : Part(typeof(T).Name, owner.transform);
            part.transform.SetParent(owner.transform);
            items.Add(part is T go ? go : (T)(Object)part.GetComponent(typeof(T)));
        }
        SetField(owner, field, cur is T[] ? items.ToArray() : (object)items);
    }
}
