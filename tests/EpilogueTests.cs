using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The epilogue (after the last month's result), the credits, the prologue's lists and the book of books.</summary>
public class EpilogueTests : GameTest
{
    static bool Entered(ViewType type) => ViewLoader.Instance.CurrentViewType == type && ViewLoader.Instance.CurrentViewBase?.IsEntered == true;

    [Fact]
    public void AfterTheEpilogueSubmitOffersTheSaveAndTheReturnAsksThenGoesToTheTitle()
    {
        // Scene content the placeholder lacks: the save/load view's slot entries.
        UIGrid grid = Resources.Load<GameObject>("Prefabs/UI/Views/SaveLoadView").GetComponentInChildren<UIGrid>(true);
        for (int i = 0; i < DIConstants.SaveSlotCountMAX + 2; i++)
            Object.Instantiate(Resources.Load<UISaveSlot>("UISaveSlot").gameObject, grid.transform).name = $"slot{i:D2}";
        StartToTitle();
        EpilogueView epilogue = EnterView<EpilogueView>(ViewType.EpilogueView);
        Assert.Equal("MonthlyResult", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        epilogue.ClickGoTitle();   // still playing: nothing asked
        Press("Submit");
        Assert.Empty(PopupBase.Popups);
        epilogue.OnFinishAnimation();   // the epilogue's timeline ends
        Press("Submit");
        TopPopup<OkCancelPopup>().Ok();
        RunUntil(() => Entered(ViewType.SaveLoadView), "the save view did not open", 600);
        var save = (SaveLoadView)ViewLoader.Instance.CurrentViewBase;
        Assert.True(save.IsForSaveClearData);

        save.GoToBack();
        RunUntil(() => Entered(ViewType.EpilogueView), "the epilogue did not come back", 600);
        TopPopup<OkCancelPopup>().Ok();   // the review question: back to the title
        Assert.True(GetField<SpriteRenderer>(epilogue, "_finalFadeOut").gameObject.activeSelf);
        RunUntil(() => Entered(ViewType.TitleView), "the title did not load", 600);
        Press("Submit");
        Assert.Empty(PopupBase.Popups);
    }

    [Fact]
    public void CreditsOpenOverTheTitleAndCancelReturnsToIt()
    {
        TitleView title = TitleWithMenu();
        title.PopupCredit();
        RunUntil(() => Entered(ViewType.CreditView), "the credits did not open", 600);
        Assert.False(title.gameObject.activeSelf);
        Assert.Equal("Title", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        Press("Cancel");
        RunUntil(() => Entered(ViewType.TitleView), "the title did not come back", 600);
        Assert.True(title.gameObject.activeSelf && title.titleMenuSet.activeSelf);
        title.PopupSettings();   // the menu answers again
        Assert.True(SettingsPopup.Instance.IsOpened);
        SettingsPopup.Instance.Close();
    }

    [Fact]
    public void ThePrologueShowsOnlyItsStartList()
    {
        // Scene content: the prologue's start list and a later one, both children of the view.
        var prefab = Resources.Load<Theme01PrologueView>("Prefabs/UI/Views/Theme01PrologueView");
        var start = GetField<PrologueList>(prefab, "_startPoint");
        start.transform.SetParent(prefab.transform);
        Object.Instantiate(start, prefab.transform).name = "later";
        StartNewGame(TitleWithMenu(), DifficultyType.NORMAL);
        PrologueViewBase prologue = EnterPrologue();

        var lists = prologue.GetComponentsInChildren<PrologueList>(true);
        Assert.Equal(2, lists.Length);
        Assert.True(GetField<PrologueList>(prologue, "_startPoint").gameObject.activeSelf);
        Assert.False(System.Array.Find(lists, l => l.name == "later").gameObject.activeSelf);
    }

    [Fact]
    public void TheBookOfBooksOpensTheRulebookOnTheGuestBook()
    {
        StartToTitle();
        // Scene content: the rulebook's two pages, and the button carrying the book.
        var pages = new List<GameObject> { new GameObject("main"), new GameObject("guest book") };
        SetField(UIRulebook.Instance, "_subPages", pages);
        Object.Instantiate(Resources.Load<PageBook>("PageBook")).OnClickBtn_BookofBook();

        Assert.True(UIRulebook.Instance.IsOpened);
        Assert.Equal((false, true), (pages[0].activeSelf, pages[1].activeSelf));
        Press("Cancel");
        Assert.False(UIRulebook.Instance.IsOpened);
    }

    /// <summary>The last month's fourth week (theme 6, started from the title's week field) played to its end and
    /// passed on from the week's result: the month's result closes on the epilogue, not on a next month's prologue.</summary>
    [Fact]
    public void TheLastMonthsResultLeadsToTheEpilogue()
    {
        DressTurnResult();
        // Prefab content: an arrival's thumbnail; the month result's three character pictures, two reward icons, its
        // income bar's two goal tips and its goal stickers (two rows of ten, three rank lines and tips).
        Carry<ArrivalCharacterThumb>("Prefabs/UI/Common/UICharacterThumbForArrival");
        var month = Resources.Load<MonthlyResultView>("Prefabs/UI/Views/MonthlyResultView");
        Fill<UIShowToolip>(GetField<UIMonthIncomeSlider>(month, "_monthIncomeSlider"), "_earnGoldTooltip", 2);
        Fill<SpriteRenderer>(month, "_charactersSeq", 3);
        Fill<UIHappeningEffectIcon>(month, "_monthlyRewardsIcon", 2);
        var stickers = GetField<UIMGoalStickerList>(month, "_objStickers");
        Fill<UIMGoalSticker>(stickers, "_mGoalStickers", 20);
        Fill<GameObject>(stickers, "_objLineRanks", 3);
        Fill<UIShowToolip>(stickers, "_rankTooltips", 3);
        EnterStage(24);
        Assert.Equal((6, "theme06_stage04"), (RecordDataManager.Instance.CurThemeNum, RecordDataManager.Instance.CurWeekCode));
        PlayUntil(() => PlayerAnswers() && (GameResultPopup.Instance.IsOpened || GameOverPopup.Instance.IsOpened), "the week did not end", 60 * 1500);
        GameResultPopup.Instance.ClickToNext();
        RunUntil(() => Entered(ViewType.MonthlyResultView), "the monthly result did not load", 600);

        ((MonthlyResultView)ViewLoader.Instance.CurrentViewBase).ClickButtonClose();
        RunUntil(() => Entered(ViewType.EpilogueView), "the epilogue did not load", 600);
        Assert.Equal(6, RecordDataManager.Instance.CurThemeNum);
    }
}
