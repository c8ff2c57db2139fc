/*
 * Drives the popup shown before a stage starts. OpenWindow activates it, blurs the background and
 * may lock the start button while a week-specific dialogue plays; ClosePopup removes the blur and
 * runs the callback stored at opening. EnterGame must pass a chain of guards before it records two
 * developer toggles and calls LobbyManager.Instance.EnterStageView. After that it disables the
 * start button and ignores further calls. The week code read in OnEnable decides which tutorial
 * event fires on opening and which conditions block the start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using System.Linq;

public class IntermissionStagePreparing : MonoBehaviour
{
    [SerializeField] private UIButton _btn_start;

    // DEV - 참격이벤트/존재하는 전투캐릭터에 한해서 활성화
    [SerializeField] private GameObject _dev_menu;

    /// <summary>
    /// Index 0 is read as the seaside toggle and index 1 as the mountain toggle, both in EnterGame
    /// and in CheckToggleActive.
    /// </summary>
    [SerializeField] private UIToggle[] _toggleActivePossibleUniqueAdv;
    [SerializeField] private UILabel _labelPossibleUniqueAdvNames;

    private bool _isInit = false;
    /// <summary>
    /// Set after the first successful EnterGame and never cleared in this class, so later calls
    /// return early for the life of the component.
    /// </summary>
    private bool _pressEnter = false;

    /// <summary>
    /// Stored on each successful OpenWindow and invoked, if set, by ClosePopup.
    /// </summary>
    private Action _callbackClose;

    private string _weekCode;

    private void Awake()
    {
        // Nothing in this class activates the dev menu again after hiding it here.
        _dev_menu.SetActive(false);
    }

    // The lobby shows this popup with its other UIs (InnLobbyView.SetActiveLobbyUIs), not only through OpenWindow.
    private void OnEnable()
    {
        _weekCode = RecordDataManager.Instance.CurWeekCode;
    }

    public void OpenWindow(Action callbackClose)
    {
        // Opening an already active popup does nothing, so the callback from that second call is
        // not stored.
        if (this.gameObject.activeSelf)
            return;

        // Activating the object runs OnEnable at once, which refreshes _weekCode before
        // CheckPlayingDialogueOnEnterPreparing reads it.
        this.gameObject.SetActive(true);

        if (!_isInit)
            Init();

        if(CheckPlayingDialogueOnEnterPreparing())
        {
            _btn_start.isEnabled = false;
            // The button stays locked until the dialogue popup raises its close action.
            DialoguePortraitPopup.Instance.dialogueCloseAction += () => _btn_start.isEnabled = true;
        }

        // The blur is turned off again in ClosePopup.
        PostProcessingController.Instance.TurnOnBlur(0.2f);

        _callbackClose = callbackClose;
    }

    private void Init()
    {
        _isInit = true;
    }

    public void EnterGame()
    {
        // The cheap state checks run first, because HasRestrictionByTutorial can start an inn
        // event as a side effect. No tutorial event fires while a dialogue runs, while the button
        // is disabled or after entry.
        if (!DialoguePortraitPopup.Instance.isEnd)
            return;

        if (!_btn_start.isEnabled)
            return;

        if (HasRestrictionByTutorial)
            return;

        if (_pressEnter)
            return;

        // The toggle values are recorded before the stage view is entered, in seaside then
        // mountain order.
        RecordDataManager.Instance.SetValue_NeedSpawnUniqueAdv_Dev(_toggleActivePossibleUniqueAdv[0].value, _toggleActivePossibleUniqueAdv[1].value);

        LobbyManager.Instance.EnterStageView();

        _pressEnter = true;

        _btn_start.isEnabled = false;
    }

    public void CheckToggleActive()
    {
        bool activeSeaside = _toggleActivePossibleUniqueAdv[0].value;
        bool activeMountain = _toggleActivePossibleUniqueAdv[1].value;

        // The seaside toggle lists characters whose camp value is 1 and the mountain toggle those
        // whose camp value is 0.
        string tempNames1 = activeSeaside ? ForDev_GetCharNamesBeSpawned(1) : "(regular rule)";
        string tempNames2 = activeMountain ? ForDev_GetCharNamesBeSpawned(0) : "(regular rule)";

        _labelPossibleUniqueAdvNames.text = ("[SEASIDE]\n " + tempNames1 + " \n\n[MOUNTAIN]\n " + tempNames2);
    }

    public void ClosePopup()
    {
        this.gameObject.SetActive(false);

        PostProcessingController.Instance.TurnOffBlur();

        _callbackClose?.Invoke();
    }

    private bool CheckPlayingDialogueOnEnterPreparing()
    {
        // Only "theme03_stage02" plays a dialogue on opening. The event call's return value
        // decides whether OpenWindow locks the start button.
        switch(_weekCode)
        {
            case "theme03_stage02":
                return InnEventManager.Instance.ApplyInnEventsOnIntermission("w10_lobby_02");

            default:
                return false;
        }
    }

    #region Input Methods

    private void OnCancel(InputAction.CallbackContext context)
    {
        // Cancel is ignored while any PopupBase popup is open or a dialogue is still running.
        if (PopupBase.Popups.Count > 0)
            return;
        if (!DialoguePortraitPopup.Instance.isEnd)
            return;

        ClosePopup();
    }

    #endregion

    #region DEV-Method

    private string ForDev_GetCharNamesBeSpawned(int intCamp)
    {
        int curTheme = RecordDataManager.Instance.CurThemeNum;

        // Keeps UNIQUE characters of the given camp that can spawn in the current theme number,
        // cast to sbyte.
        List<CharacterData> list = TableDataManager.Instance.CharacterDatas.FindAll(x => (int)x.camp == intCamp
                                                                && x.grade == CharacterGrade.UNIQUE
                                                                && x.IsSpawnableOnStory((sbyte)curTheme));

        string tempChars = "";

        // Names are joined with "/" and no trailing separator, so three matches give "A/B/C". No
        // match returns an empty string.
        if(list?.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (i == list.Count - 1)
                {
                    tempChars += Localization.Get(list[i].StrName);
                }
                else
                {
                    tempChars += Localization.Get(list[i].StrName) + "/";
                }
            }
        }       

        return tempChars;
    }

    private bool HasRestrictionByTutorial
    {
        get
        {
            // A true result blocks EnterGame, and the blocking inn event is applied by the same
            // call.
            switch (_weekCode)
            {
                // If "w02_lobby_03" has not occurred, event "w02_lobby_02" runs. Otherwise the
                // same event runs when either of the two listed tiles is neither owned nor bought.
                case "theme01_stage02":
                    if (!RecordDataManager.Instance.IsOccuredEvent("w02_lobby_03"))
                    {
                        return InnEventManager.Instance.ApplyInnEventsOnIntermission("w02_lobby_02");
                    }
                    else
                    {
                        Debug.Log("도와줘 도라에몽~~ ");
                        if (!InnTileManager.Instance.IsOwnedOrBought("tavernM_Normal_lv1") || !InnTileManager.Instance.IsOwnedOrBought("standardTw08S_lv1"))
                        {
                            return InnEventManager.Instance.ApplyInnEventsOnIntermission("w02_lobby_02");
                        }
                    }

                    break;

                // If "w05_lobby_t3" has not occurred, or "cafeS_Normal_lv2" is neither owned nor
                // bought, event "w05_lobby_t3a" runs.
                case "theme02_stage01":
                    if(!RecordDataManager.Instance.IsOccuredEvent("w05_lobby_t3"))
                    {
                        return InnEventManager.Instance.ApplyInnEventsOnIntermission("w05_lobby_t3a");
                    }
                    else if (!InnTileManager.Instance.IsOwnedOrBought("cafeS_Normal_lv2"))
                    {
                        return InnEventManager.Instance.ApplyInnEventsOnIntermission("w05_lobby_t3a");
                    }                   

                    break;

                case "theme05_stage01":
                case "theme05_stage02":
                case "theme05_stage03":
                    // Each camp needs expansion 3 or 4. If either the mountain or the seaside camp
                    // has neither, the event runs.
                    if (!(InnTileManager.Instance.IsExpanded(3, CampType.MOUNTAIN)
                    || InnTileManager.Instance.IsExpanded(4, CampType.MOUNTAIN))
                    || !(InnTileManager.Instance.IsExpanded(3, CampType.SEASIDE)
                    || InnTileManager.Instance.IsExpanded(4, CampType.SEASIDE)))
                    {
                        return InnEventManager.Instance.ApplyInnEventsOnIntermission("w17_lobby_03");
                    }                   

                    break;

                case "theme05_stage04":
                    // Sums the capacity of the mountain camp's room tiles. Rooms of 2 and 3 give
                    // 5, which is under 6, so event "w20_lobby_01a" runs.
                    int sleepableSlots = LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.RoomTiles.Sum(x => x.Capacity);
                    if (sleepableSlots < 6)
                    {
                        return InnEventManager.Instance.ApplyInnEventsOnIntermission("w20_lobby_01a");
                    }
                    break;

                case "theme06_stage01":
                case "theme06_stage02":
                case "theme06_stage03":
                case "theme06_stage04":
                    // These four weeks leave the decision to InnEventManager's own flag.
                    if(InnEventManager.Instance.HasRestrictionStartingStageByTutorial)
                    {
                        return InnEventManager.Instance.ApplyInnEventsOnIntermission("w21_lobby_tc06a");
                    }
                    break;
            }

            // Any other week code, and any case whose conditions are met, allows the stage to
            // start.
            return false;
        }
    }

    #endregion
}
