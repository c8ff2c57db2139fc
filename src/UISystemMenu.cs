/*
 * System menu panel whose open state is its game object's active flag. Show stores a callback that
 * Hide runs once and clears. The buttons open save/load, difficulty, settings, rulebook and credit
 * screens, or return to the title. While the settings popup is open, the menu buttons and their
 * key navigation are disabled.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;


public class UISystemMenu : MonoBehaviour
{
    [SerializeField] private UIButton[] _systemMenuBtns = null;

    private Action _callbackClose = null;

    public bool IsOpened => gameObject.activeSelf;

    public void Init()
    {
    }

    public void Show(Action callbackClose)
    {
        gameObject.SetActive(true);
        _callbackClose = callbackClose;
    }


    public void Hide()
    {
        // Cleared after invoking so a second Hide does not call it again.
        _callbackClose?.Invoke();
        _callbackClose = null;
        gameObject.SetActive(false);
    }


    /// <summary>
    /// Disabling both the button and its key navigation stops clicks and directional input alike.
    /// Each button needs a UIKeyNavigation component.
    /// </summary>
    private void SetButtonsEnable(bool isEnable)
    {
        foreach (var btn in _systemMenuBtns)
        {
            btn.enabled = isEnable;
            btn.GetComponent<UIKeyNavigation>().enabled = isEnable;
        }
    }


    public void ShowSaveLoadPopup()
    {
        // 저장하기, 불러오기
        ViewLoader.Instance.LoadView(ViewType.SaveLoadView);
        // ShowSaveLoadPopup and ShowSavePopup pass true here, while ShowLoadPopup passes false.
        InnLobbyView.Instance.CheckOpenSaveLoadInLobby(true);
    }

    public void ShowSavePopup()
    {
        // 저장하기
        ViewLoader.Instance.LoadView(ViewType.SaveLoadView);
        InnLobbyView.Instance.CheckOpenSaveLoadInLobby(true);
    }

    public void ShowLoadPopup()
    {
        // 불러오기
        ViewLoader.Instance.LoadView(ViewType.SaveLoadView);
        InnLobbyView.Instance.CheckOpenSaveLoadInLobby(false);
    }

    public void ShowDifficultyPopup()
    {
        var btnConfirmStr = Localization.Get("STRSYS_UI_COMMON_CONFIRM", true);
        var btnCancelStr = Localization.Get("STRSYS_UI_TITLE_CANCEL", true);
        DifficultyPopup.Show(btnConfirmStr, btnCancelStr, false, result =>
        {
            // The callback finds the popup in the scene to read the selection, falling back to
            // EASY if none is found.
            var popup = GameObject.FindObjectOfType<DifficultyPopup>();
            var type = popup?.GetSelectedDifficultyType ?? DifficultyType.EASY;
            // Only on Ok is the difficulty stored and the lobby UI rebuilt.
            if(result == PopupResultType.Ok)
            {
                RecordDataManager.Instance.SetDifficultyInLobby(type);
                InnLobbyView.Instance.InitLobbyViewUI();
            }
        });
    }

    public void ShowSettingsPopup()
    {
        SettingsPopup.Instance.Show(() =>
        {
            SetButtonsEnable(true);
        });
        // Runs right after the popup opens; the popup's close callback re-enables the buttons.
        SetButtonsEnable(false);
    }

    public void ShowRulebook()
    {
        UIRulebook.Instance.Show();
    }

    public void HideRulebook()
    {
        UIRulebook.Instance.Close();
    }

    public void ShowCredit()
    {
        ViewLoader.Instance.LoadView(ViewType.CreditView);
    }

    public void BacktoTitleView()
    {
        // 규칙북
        if (UIRulebook.Instance.IsOpened) return;

        CommonMethods.ReturnToTitleView(false);
        
    }

}
