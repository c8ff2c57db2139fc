/*
 * Shows a card that triggers either a black-market or a local-event happening, chosen by the
 * serialized _drawHappeningType. InitCard subscribes UpdateCardUI to the matching controller's
 * onCountChanged event and fills the title from the happening table. Each event then refreshes the
 * cost label and switches between the Normal and Disabled looks, depending on whether the
 * happening can occur now. OnDestroy removes the same subscription. Clicks forward to the
 * controller's regular-occurrence attempt only during the move phase.
 */
using UnityEngine;

public class UIDrawSkillCard : MonoBehaviour
{
    public UIButton skillCardButton;

    [SerializeField] private UIStateControl _uiStateCtrl;
    [SerializeField] private GameObject _onSelectedEffect;
    [SerializeField] private UISprite _skillImg;
    [SerializeField] private UISprite _skillDimmed;
    [SerializeField] private UISprite _btnBg;
    [SerializeField] private UILabel _labelName;
    [SerializeField] private UILabel _labelCost;
    [SerializeField] private DrawHappeningType _drawHappeningType;

    /// <summary>
    /// These are the happening-case table ids used for the title in InitCard and for the tooltip in
    /// OnHover.
    /// </summary>
    readonly int _uid_BlackMarket = 402001;
    readonly int _uid_LocalEvent = 402002;

    UIKeyNavigationIfNotDialogue _keyNavigation;

    private void Awake()
    {
        // This runs before InitCard, so _keyNavigation is still null here and only the button is
        // disabled.
        SetButtonActive(false);
    }

    public void InitCard()
    {
        // The id stays 0 for any other type, which then subscribes to nothing and looks up id 0.
        int happeningCaseUid = 0;
        switch (_drawHappeningType)
        {
            case DrawHappeningType.BLACK_MARKET:
                InnManagerOnStage.Instance.BlackMarketEventCon.onCountChanged += UpdateCardUI;
                happeningCaseUid = _uid_BlackMarket;
                break;
            case DrawHappeningType.LOCAL_EVENT:
                InnManagerOnStage.Instance.LocalEventCon.onCountChanged += UpdateCardUI;
                happeningCaseUid = _uid_LocalEvent;
                // Local events show the controller's info string as the cost at once; the
                // black-market label waits for the first count event.
                _labelCost.text = InnManagerOnStage.Instance.LocalEventCon.CurValueForInfo;
                break;
            default:
                break;
        }

        _keyNavigation = GetComponent<UIKeyNavigationIfNotDialogue>();

        string happeningTitle = TableDataManager.Instance.FindHappeningCaseData(happeningCaseUid).strTitle;
        _labelName.text = Localization.Get(happeningTitle);
    }

    public void ClickDrawCard()
    {
        // Clicks are ignored outside the move phase and while a card, tile or happening is already
        // in progress.
        if (PhaseManager.Instance.CurrentPhase.Type != PhaseType.Move)
            return;

        if (SkillManager.Instance.IsCardInProgress || SkillManager.Instance.IsTileInProgress)
            return;

        if (HappeningCaseManager.Instance.IsOnHpnProgress)
            return;

        switch (_drawHappeningType)
        {
            case DrawHappeningType.BLACK_MARKET:
                InnManagerOnStage.Instance.BlackMarketEventCon.TryToOccurBlackMarketRegular();
                break;
            case DrawHappeningType.LOCAL_EVENT:
                InnManagerOnStage.Instance.LocalEventCon.TryToOccurLocalEventRegular();
                break;
            default:
                break;
        }
    }

    public void UpdateCardUI(string text)
    {
        // Local events never parse the text. Other types read it with short.Parse, which throws on
        // non-numeric text or on values outside -32768..32767, so the event must pass a plain
        // integer such as "3".
        int value = 0;
        switch (_drawHappeningType)
        {
            case DrawHappeningType.LOCAL_EVENT:
                break;
            default:
                value = short.Parse(text);
                break;
        }
       

        switch (_drawHappeningType)
        {
            case DrawHappeningType.BLACK_MARKET:
                _labelCost.text = $"{value}";
                break;
            case DrawHappeningType.LOCAL_EVENT:
                _labelCost.text = InnManagerOnStage.Instance.LocalEventCon.CurValueForInfo;
                break;
            default:
                break;
        }


        // Any type other than the two handled ones always ends up Disabled.
        bool canRegularOccur;
        switch (_drawHappeningType)
        {
            case DrawHappeningType.BLACK_MARKET:
                canRegularOccur = InnManagerOnStage.Instance.BlackMarketEventCon.CanOccurBlackMarketRegByManual;
                break;
            case DrawHappeningType.LOCAL_EVENT:
                canRegularOccur = InnManagerOnStage.Instance.LocalEventCon.CanOccurLocalEvent;
                break;
            default:
                canRegularOccur = false;
                break;
        }

        UpdateUIState(canRegularOccur);
    }

    //스킬 버튼이 눌리지 못하도록 컨트롤함. CardList를 한번에 컨트롤하기 위함.
    public void SetButtonActive(bool isActive)
    {
        skillCardButton.isEnabled = isActive;

        if (_keyNavigation != null)
        {
            _keyNavigation.enabled = isActive;
        }
    }

    //상하키를 리스트 전체가 아닌 Card 하나하나에 독립적으로 부착하기 위함
    public void SetKeyNavigation(GameObject up, GameObject down, bool startsSelected = false)
    {
        _keyNavigation.onUp = up;
        _keyNavigation.onDown = down;
        _keyNavigation.startsSelected = startsSelected;
    }

    //상하좌우키를 리스트 전체가 아닌 Card 하나하나에 독립적으로 부착하기 위함
    //Battle Fortress 상태에서 CardList가 좌우로 넘아가도록 구현되지 않았으므로, 따로 적어주었다.
    public void SetKeyNavigation(GameObject up, GameObject down, GameObject left, GameObject right, bool startsSelected = false)
    {
        _keyNavigation.onUp = up;
        _keyNavigation.onDown = down;
        _keyNavigation.onLeft = left;
        _keyNavigation.onRight = right;
        _keyNavigation.startsSelected = startsSelected;
    }

    private void UpdateUIState(bool bActive)
    {
        string uiState;
        if(bActive)
        {
            _skillImg.alpha = 1;
            uiState = "Normal";
        }
        else
        {
            // Unavailable cards show their icon at half alpha under the "Disabled" state;
            // available ones get full alpha and "Normal".
            _skillImg.alpha = 0.5f;
            uiState = "Disabled";
        }

        _uiStateCtrl.SetState(uiState);
    }

    public void SetActive(bool toBeActive)
    {
        ActivateCard(toBeActive);
    }

    public void OnHover(bool state)
    {
        if (state)
        {
            int happeningCaseUid;
            string happeningDesc;
            // Unknown types hide any tooltip and stop. A missing table row returns without showing
            // or hiding anything.
            switch (_drawHappeningType)
            {
                case DrawHappeningType.BLACK_MARKET:
                    happeningCaseUid = _uid_BlackMarket;
                    happeningDesc = InnManagerOnStage.Instance.BlackMarketEventCon.DescInfo;
                    break;
                case DrawHappeningType.LOCAL_EVENT:
                    happeningCaseUid = _uid_LocalEvent;
                    happeningDesc = InnManagerOnStage.Instance.LocalEventCon.DescInfo;
                    break;
                default:
                    CommonToolTip.Instance.Hide();
                    return;
            }


            string text;
            var happeningCaseData = TableDataManager.Instance.FindHappeningCaseData(happeningCaseUid);
            if (happeningCaseData != null)
            {
                text = "<size=32>" + Localization.Get(happeningCaseData.strTitle) + "</size>";
            }
            else
            {
                return;
            }

            
            // The description line is appended only when it is non-empty, so a title-only tooltip
            // has no trailing newline.
            if (!string.IsNullOrEmpty(happeningDesc))
            {
                text += "\n" + UITextReplacer.ReplaceToRichText(happeningDesc, false);
            }

            CommonToolTip.Instance.Show(text, gameObject.transform.position + new Vector3(0, 0.05f, 0));
        }
        else
        {
            CommonToolTip.Instance.Hide();
        }
    }

    private void ActivateCard(bool toBeActive)
    {
        // Only the dimmed overlay changes here; button interactivity is set separately through
        // SetButtonActive.
        _skillDimmed.gameObject.SetActive(!toBeActive);
    }

    private void OnDestroy()
    {
        // This mirrors InitCard's subscription, so the controller no longer calls UpdateCardUI on
        // a destroyed card.
        switch (_drawHappeningType)
        {
            case DrawHappeningType.BLACK_MARKET:
                InnManagerOnStage.Instance.BlackMarketEventCon.onCountChanged -= UpdateCardUI;
                break;
            case DrawHappeningType.LOCAL_EVENT:
                InnManagerOnStage.Instance.LocalEventCon.onCountChanged -= UpdateCardUI;
                break;
            default:
                break;
        }
    }
}
