/*
 * Base for prologue views. It resets the sequence objects on load, starts at a configured
 * PrologueList on enter and turns held input into a long-press skip. OnLoad caches the player's
 * input actions. OnEnter, Update and OnQuit all use that cache, so OnLoad must run first. Submit
 * and mouse Click press the skip button with true, AnyKey presses it with false, and releasing any
 * of them stops the press. EndPrologue chooses the return view from the active scene.
 */
using MoreMountains.Feedbacks;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public abstract class PrologueViewBase : ViewBase
{
    [SerializeField] protected UILongPressButton _buttonSkip;
    [SerializeField] protected PrologueList _startPoint;

    protected bool _isPlaying;
    private InputActionAsset actions;
    public override ViewType ViewType { get; }

    public override void OnLoad(int paramKeyInt = -1)
    {
        _buttonSkip.Reset();

        // Only direct children that carry a PrologueList are deactivated, and their feedback
        // players are restored to initial values.
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            var obj = transform.GetChild(i).gameObject;

            if (obj.GetComponent<PrologueList>() != null)
            {
                obj.SetActive(false);
                if (obj.GetComponent<MMF_Player>() != null)
                {
                    obj.GetComponent<MMF_Player>().RestoreInitialValues();
                }
            }
        }
        // Cached here and used by every later handler.
        actions = Managers.Instance.GetComponent<PlayerInput>().actions;
    }

    public override void OnEnter()
    {
        InitPrologue();
        // Submit and AnyKey share OnSkipCancel for release, so either key's cancel stops the
        // press.
        actions.FindActionMap("UI").FindAction("Submit").started += OnSkip;
        actions.FindActionMap("UI").FindAction("Submit").canceled += OnSkipCancel;
        actions.FindActionMap("UI").FindAction("AnyKey").started += OnAnyKey;
        actions.FindActionMap("UI").FindAction("AnyKey").canceled += OnSkipCancel;
    }

    public override void OnQuit()
    {
        _isPlaying = false;
        _buttonSkip.StopPress();
        actions.FindActionMap("UI").FindAction("Submit").started -= OnSkip;
        actions.FindActionMap("UI").FindAction("Submit").canceled -= OnSkipCancel;
        actions.FindActionMap("UI").FindAction("AnyKey").started -= OnAnyKey;
        actions.FindActionMap("UI").FindAction("AnyKey").canceled -= OnSkipCancel;
    }

    /// <summary>
    /// While playing, holding Click calls StartPress(true) every frame; release this frame stops
    /// it.
    /// </summary>
    private void Update()
    {
        if (!_isPlaying)
        {
            return;
        }

        if (actions.FindActionMap("UI").FindAction("Click").IsPressed())
        {
            _buttonSkip.StartPress(true);
        }
        else if (actions.FindActionMap("UI").FindAction("Click").WasReleasedThisFrame())
        {
            _buttonSkip.StopPress();
        }
    }

    protected virtual void InitPrologue()
    {
        _startPoint.SetActiveTrue();
        _isPlaying = true;
    }

    public virtual void EndPrologue()
    {
        // Cleared first so the skip handlers and Update ignore input during the transition.
        _isPlaying = false;

        var sceneName = ViewSceneTable.GetSceneName(ViewType);

        if (SceneManager.GetActiveScene().name != sceneName)
        {
            //테마1 프롤로그가 아닐경우 원래 뷰로 돌아감
            ViewLoader.Instance.LoadPrevView();
        }
        else
        {
            // 그외 설정된 곳으로 돌아감
            ViewLoader.Instance.LoadView(ViewType.InnLobbyView);

        }
        _buttonSkip.gameObject.SetActive(false);
        SoundManager.Instance.StopBGM();
    }

    private void OnSkip(InputAction.CallbackContext context)
    {
        if (!_isPlaying)
        {
            return;
        }
        _buttonSkip.StartPress(true);
    }

    // 인트로에서 아무키나 숨김 처리
    private void OnAnyKey(InputAction.CallbackContext context)
    {
        if (!_isPlaying)
        {
            return;
        }
        _buttonSkip.StartPress(false);
    }

    private void OnSkipCancel(InputAction.CallbackContext context)
    {
        if (!_isPlaying)
        {
            return;
        }
        _buttonSkip.StopPress();
    }


}
