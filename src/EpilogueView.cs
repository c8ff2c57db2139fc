/*
 * Runs the epilogue screen. Input is blocked while the ending animation plays; then
 * OnFinishAnimation unlocks it and hooks Submit, so pressing Submit asks whether to return to the
 * save/load view. Awake stores a singleton reference. If the view is entered again after the
 * animation has finished, a review prompt appears instead. Either of its buttons fades out and
 * loads the title view, and one of them first opens the current platform's store page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.InputSystem;
using UnityEngine;

public class EpilogueView : ViewBase
{
    static EpilogueView _instance;

    [SerializeField] SpriteRenderer _finalFadeOut;

    /// <summary>
    /// Starts true, so ClickGoTitle does nothing until OnFinishAnimation clears it.
    /// </summary>
    bool _isPlaying = true;
    /// <summary>
    /// Set by GoTitle so that further clicks during the 0.3 second fade cannot open another popup.
    /// </summary>
    bool _isExit = false;
    bool _isFinished = false;

    public static EpilogueView Instance
    {
        get { return _instance; }
    }

    public override ViewType ViewType
    {
        get { return ViewType.EpilogueView; }
    }

    void Awake()
    {
        _instance = this;
    }

    public override void OnLoad(int paramKeyInt = -1)
    {
    }

    public override void OnEnter()
    {
        // Only an entry after the animation has finished shows the review prompt.
        if (_isFinished)
        {
            AskToLeaveReview();
            return;
        }
        _isPlaying = true;
    }

    public override void OnQuit()
    {

    }

    public void OnFinishAnimation()
    {
        _isPlaying = false;
        _isFinished = true;
        // Hooking Submit here keeps it inert before the animation ends. The handler is removed
        // when the return popup is confirmed.
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed += OnEnd;
    }

    void Update()
    {
        // Cursor changes are skipped while any popup is open.
        if(PopupBase.Popups.Count > 0)
        {
            return;
        }
        if(Pointer.current.delta.magnitude != 0f)
        {
            MouseControl.SetCursor(MouseCursorType.Default);
        }
    }

    public void ClickGoTitle()
    {
        if (_isPlaying)
            return;

        if (_isExit)
            return;
        if (PopupBase.Popups.Count > 0)
        {
            return;
        }
        OkCancelPopup.Show(Localization.Get("STRSYS_UI_BACKTITLE_DESC_MAIN"), Localization.Get("strEA24Nov_END_00"), Localization.Get("STRSYS_UI_COMMON_CONFIRM"), Localization.Get("STRSYS_UI_COMMON_CANCEL"), (result) =>
        {
            if (result == PopupResultType.Ok)
            {
                ViewLoader.Instance.LoadView(ViewType.SaveLoadView);
                Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed -= OnEnd;
            }
        });
    }

    void AskToLeaveReview()
    {
        OkCancelPopup.Show(Localization.Get("STRSYS_UI_EPILOGUE_STEAMREVIEW_TITLE"), 
            Localization.Get("STRSYS_UI_EPILOGUE_STEAMREVIEW_DESC"),
            Localization.Get("STRSYS_UI_BACKTITLE_TITLE"), 
            Localization.Get("STRSYS_UI_EPILOGUE_STEAM"), (result) =>
            {
                if (result == PopupResultType.Ok)
                {
                    GoTitle();
                }
                else if (result == PopupResultType.Cancel)
                {
                    // Any other platform opens no page but still returns to the title.
                    switch(DIConstants.CurPlatform)
                    {
                        case PlatformType.STEAM:
                            GoToSteam();
                            break;
                        case PlatformType.STOVE:
                            GoToStove();
                            break;
                    }

                    GoTitle();
                }
            });
    }

    void GoToSteam()
    {
        Application.OpenURL("https://store.steampowered.com/app/2552310/");
    }

    void GoToStove()
    {
        Application.OpenURL("https://store.onstove.com/ko/games/4352");
    }

    void GoTitle()
    {
        _isExit = true;
        SoundManager.Instance.StopBGM();
        _finalFadeOut.gameObject.SetActive(true);
        StartCoroutine(DelayExit());
    }

    IEnumerator DelayExit()
    {
        // The short wait lets the fade-out sprite show before the title view replaces this one.
        yield return new WaitForSeconds(0.3f);
        ViewLoader.Instance.LoadView(ViewType.TitleView);

    }

    void OnEnd(InputAction.CallbackContext context)
    {
        ClickGoTitle();
    }


}
