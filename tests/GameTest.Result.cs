using System.Linq;
using UnityEngine;

public abstract partial class GameTest
{
    /// <summary>Prefab content a week of guests and its end show through: the inn's stay (DressInnStay), the story
    /// dialogue popup (DressDialoguePopup), a room tile's guest thumbnails (one per bed, up to three), the result
    /// popup's guest counts per camp (the total, then each grade), its income bar's two goal tips and its goal stickers
    /// (two rows of ten, three rank lines and tips), and the success banner's animated root, which ends the banner
    /// when its clip ends.</summary>
    protected static void DressWeekOfGuests()
    {
        DressInnStay();
        DressDialoguePopup();
        Fill<UICharThumbForBoardTile>(Resources.Load<UIBoardTileOnStage>("Prefabs/UI/InGame/UIBoardTileOnStage"), "_charThumbs", 3);
        var result = Resources.Load<GameResultPopup>("Prefabs/UI/Popups/GameResultPopup");
        Fill<UILabel>(result, "seasideGuestCount", 4);
        Fill<UILabel>(result, "forestGuestCount", 4);
        Fill<UIShowToolip>(GetField<UIMonthIncomeSlider>(result, "_incomeSlider"), "_earnGoldTooltip", 2);
        var stickers = GetField<UIMGoalStickerList>(GetField<UIMGoalGroup>(result, "_uIMGoalGroup"), "_uIMGoalStickerList");
        FillStickers(stickers);
        StageSuccessMsg msg = Carry<StageSuccessMsg>("Prefabs/Effects/StageSuccessMsg");
        SetField(msg, "animRoot", AnimatedRoot(msg));
    }

    /// <summary>Plays the stage (PlayUntil), reading each story dialogue on the way as the player does.</summary>
    protected static void PlayReading(System.Func<bool> done, string what, int maxFrames = 60 * 120)
    {
        PlayUntil(() =>
        {
            if (DialogueManager.isActive) DialoguePortraitPopup.Instance.Interact();
            return done();
        }, what, maxFrames);
    }

    /// <summary>What PlayUntil leaves to the player: a happening at its last turn given its first free choice. Always true.</summary>
    protected static bool PlayerAnswers()
    {
        HappeningCase due = HappeningCaseManager.Instance.DrawnHpnCases.Find(x => x.State == HpnCaseState.NORMAL && x.RemainedTurn == 0);
        due?.Reserve(due.HpnWhenCoped.First(x => !x.HasCost));
        return true;
    }
}
