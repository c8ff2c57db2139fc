using System;
using UnityEngine;

/// <summary>
/// Title screen popup that prepares a free-mode run: a new run at a chosen difficulty, or the saved
/// run when one can be continued. Closing it runs the callback given to Show.
/// </summary>
public class FM_PreparingPopup : FunctionPopupBase
{
    [SerializeField] private UIButton _btnContinue;

    public override void Show(Action callback = null)
    {
        _btnContinue.gameObject.SetActive(CommonMethods.HasContinuableFreemode);
        base.Show(callback);
    }

    public void ClickNewGame()
    {
        DifficultyPopup difficultyPopup = null;
        difficultyPopup = DifficultyPopup.Show(Localization.Get("STRSYS_UI_TITLE_START"), Localization.Get("STRSYS_UI_TITLE_CANCEL"), true, (PopupResultType result) =>
        {
            if (result != PopupResultType.Ok)
                return;

            // The new-run keys follow the difficulty order: EASY, NORMAL, HARD.
            int loadKey = (int)KeyForViewLoader.STAGE_NEW_FM_EASY + (int)difficultyPopup.GetSelectedDifficultyType;
            LoadStage(loadKey);
        });
    }

    public void ClickContinue()
    {
        if (!CommonMethods.HasContinuableFreemode)
            return;

        LoadStage((int)KeyForViewLoader.STAGE_CONTINUE_FM);
        SoundManager.Instance.PlaySoundByName("sfx_file_load");
    }

    public void ClickClose()
    {
        Close();
    }

    /// <summary>
    /// The popup is closed first so it does not stay in the open popup list on the stage.
    /// </summary>
    private void LoadStage(int loadKey)
    {
        Close();
        SoundManager.Instance.StopBGM();
        ViewLoader.Instance.LoadView(ViewType.StageView, loadKey);
    }
}
