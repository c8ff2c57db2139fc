/*
 * Each test opens the attic's collection popup through OpenCollection, whose setup turns on record
 * flags first, then reads the tabs' private lists and labels by reflection to see what each tab
 * shows. Tabs are switched with MoveTabToRight, SetMenuTab or the Tab key, and Cancel backs out of
 * a picture before it closes the popup. A dialogue replay keeps the current tab on Tab presses
 * until the replay ends.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The attic's collection: adventurers, dialogues, gallery, videos and mementos as the record unlocked them.</summary>
public class CollectionTests : GameTest
{
    /// <summary>
    /// Reads a tab's private list by its field name, so the name string must match the field in the
    /// tab's class.
    /// </summary>
    static List<T> Items<T>(object tab, string field) => GetField<List<T>>(tab, field);

    /// <summary>
    /// Unlocks one picture, one memento, the lobby intro event and one staying record for mouU01,
    /// then walks every tab in order and checks each shows just those.
    /// </summary>
    [Fact]
    public void EachTabShowsWhatTheRecordUnlocked()
    {
        UICollectionPopup popup = OpenCollection(r =>
        {
            // The return value tells whether the flag was newly set: true the first time, false on
            // a repeat, and false for an id missing from the gallery table.
            Assert.True(RecordDataManager.Instance.TurnOnColGalleryFlag(900001));
            Assert.False(RecordDataManager.Instance.TurnOnColGalleryFlag(900001), "a picture is unlocked once");
            Assert.False(RecordDataManager.Instance.TurnOnColGalleryFlag(799006), "a picture not in the table is refused");
            RecordDataManager.Instance.TurnOnColMementoFlag(700101);
            RecordDataManager.Instance.TurnOnInnEventFlag("ie_lobby_intro", true);
            // A recorded stay for mouU01 is what makes the first number in the adventurer detail's
            // records read 1.
            r.characters.Find(c => c.UName == "mouU01").RecordWhenStageClear(new RefInfoDB_UnitStat { state = (int)CharStateInStage.Staying });
        });

        // Seaside first, where nobody has visited; then the mountain's unique, who checked out once, and on the rare tab
        // its rare, locked.
        var thumbs = Items<UICollectionAdvThumbItem>(popup.tabAdventurers, "_listAdvThumbItems");
        Assert.All(thumbs, t => Assert.Equal("", t.RefUName));
        popup.MoveTabToRight();
        Assert.Equal("mouU01", thumbs[0].RefUName);
        // Only one mountain adventurer is recorded, so the second thumb is hidden rather than
        // shown empty.
        Assert.False(thumbs[1].gameObject.activeSelf);
        var detail = GetField<UICollectionAdvDetail>(popup.tabAdventurers, "_containerRight");
        Assert.Equal(Localization.Get(TableDataManager.Instance.FindCharacterData("mouU01").StrName), GetField<UILabel>(detail, "labelName").text);
        // The three record labels: 1 from the recorded stay, the other two show a dash.
        Assert.Equal(new[] { "1", "-", "-" }, GetField<UILabel[]>(detail, "labelRecords").Select(l => l.text));
        popup.tabAdventurers.OnClick_ShowRareList();
        Assert.Equal(("", false), (thumbs[0].RefUName, thumbs[1].gameObject.activeSelf));

        popup.MoveTabToRight();
        var rows = Items<UICollectionDiagItem>(popup.tabDialogues, "_colDiagItems");
        // Only the first row's start button is enabled, matching the one event flag turned on in
        // the setup.
        Assert.Equal(new[] { true, false }, rows.Select(d => GetField<UIButton>(d, "_btnStartDiag").isEnabled));

        popup.MoveTabToRight();
        Assert.Equal(900001, Items<UICollectionGalleryItem>(popup.tabGallery, "_listGalleryItems")[0].RefItemUID);
        popup.MoveTabToRight();
        Assert.Equal(910001, Items<UICollectionGalleryItem>(popup.tabVideo, "_listVideoItems")[0].RefItemUID);

        // Keepsakes: no chapter finished yet, the one gift owned.
        popup.MoveTabToRight();
        UILabel[] counts = GetField<UILabel[]>(popup.tabMementos, "_textItemNumbers");
        Assert.Equal(new[] { "0/1", "1/1" }, counts.Select(l => l.text));
        var keepsakes = Items<UICollectionGalleryItem>(popup.tabMementos, "_listItems");
        // The chapter list's first slot holds item id 0 because no chapter is finished;
        // ClickTabGift refills the same list with the owned gift.
        Assert.Equal(0, keepsakes[0].RefItemUID);
        popup.tabMementos.ClickTabGift();
        Assert.Equal(700101, keepsakes[0].RefItemUID);
        Assert.Equal(Localization.Get(TableDataManager.Instance.FindMementoData(700101).strName), GetField<UILabel>(popup.tabMementos, "_labelItemName").text);
    }

    /// <summary>Tabbing on from the keepsakes to the first tab hides the keepsakes, as any tab left is hidden.</summary>
    [Fact]
    public void TheKeepsakesTabHidesWhenAnotherTabShows()
    {
        UICollectionPopup popup = OpenCollection(r => { });
        // Index 5 selects the keepsakes tab, just as 3 and 2 select the gallery and dialogues
        // below; Tab from there wraps to the first tab.
        popup.SetMenuTab(5);
        Assert.True(popup.tabMementos.gameObject.activeSelf);
        Press("Tab");
        Assert.True(popup.tabAdventurers.gameObject.activeSelf);
        Assert.False(popup.tabMementos.gameObject.activeSelf);
    }

    [Fact]
    public void APictureOpensFromItsThumbAndCancelClosesItBeforeTheCollection()
    {
        UICollectionPopup popup = OpenCollection(r => RecordDataManager.Instance.TurnOnColGalleryFlag(900001));
        popup.SetMenuTab(3);
        var thumb = Items<UICollectionGalleryItem>(popup.tabGallery, "_listGalleryItems")[0];
        // SendMessage calls OnPress(true) on the thumb's components as a press would, and
        // DontRequireReceiver keeps it from failing if none handles it.
        thumb.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        Assert.True(popup.tabGallery.IsImageViewing);
        EngineLoop.Run(30);

        Press("Cancel");
        EngineLoop.Run(30);
        Assert.False(popup.tabGallery.IsImageViewing);
        Assert.True(popup.IsOpened);

        Press("Cancel");
        Assert.False(popup.IsOpened);
        Assert.True(GetField<GameObject>(InnAtticManager.Instance, "_uiLayer").activeSelf, "the attic's UI is back");
    }

    /// <summary>
    /// Only ie_lobby_intro is unlocked, so the first row replays and a click on the locked second
    /// row leaves the popup ended.
    /// </summary>
    [Fact]
    public void AnUnlockedDialogueReplaysAndHoldsTheTabKeyALockedOneDoesNothing()
    {
        UICollectionPopup popup = OpenCollection(r => RecordDataManager.Instance.TurnOnInnEventFlag("ie_lobby_intro", true));
        popup.SetMenuTab(2);
        var rows = Items<UICollectionDiagItem>(popup.tabDialogues, "_colDiagItems");

        rows[1].ClickToStartDialogue();
        Assert.True(DialoguePortraitPopup.Instance.isEnd);
        rows[0].ClickToStartDialogue();
        Assert.False(DialoguePortraitPopup.Instance.isEnd);
        Press("Tab");
        Assert.True(popup.tabDialogues.gameObject.activeSelf, "tabs stay while the dialogue replays");

        // Interact is repeated with the isEnd check, up to 600 runs, until the replay ends; only
        // then does Tab move from dialogues to the gallery.
        RunUntil(() => { DialoguePortraitPopup.Instance.Interact(); return DialoguePortraitPopup.Instance.isEnd; }, "the replay did not end", 600);
        Press("Tab");
        Assert.True(popup.tabGallery.gameObject.activeSelf);
    }
}
