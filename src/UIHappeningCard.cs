/*
 * Drives one pooled card bound to a HappeningCase. Init stores the case, fills the title,
 * thumbnail, camp ribbon, deadline text and worker slots, and sets the visual state; later changes
 * go through UpdateCardUI. A click either tries to run the case or opens its info popup, depending
 * on the case state. When the case expires, or is coped with a finished item, StartMoving plays an
 * exit effect whose end calls ClearHpnCase. ClearHpnCase resets the card, despawns it and fires
 * the despawn callback once. _wasPlayed limits the draw animation to once per spawn, and _curState
 * makes the executed sound play only when the state changes.
 */
using MoreMountains.Feedbacks;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIHappeningCard : MonoBehaviour
{
    [SerializeField] protected UIStateControl _uiStateCtrl;
    [SerializeField] protected UITable _priceInfos;
    [SerializeField] protected UISprite _campFlagImg;
    [SerializeField] protected UIWorkerItemForHpn _uiWorkertem1;
    [SerializeField] protected UIWorkerItemForHpn _uiWorkertem2;
    [SerializeField] protected UIWorkerItemForHpn _uiWorkertem3;
    [SerializeField] protected GameObject _onSelectedEffect;
    [SerializeField] protected UIHappeningCardAnim _animCard;
    [SerializeField] protected GameObject _imgHaveExpiredBadge;
    [SerializeField] protected UISprite _DisabledBgImg;
    [SerializeField] protected UILabel _txtTitle;
    [SerializeField] protected UILabel _txtDeadLine;
    [SerializeField] protected UISprite _imgHpnThumb;
    [SerializeField] protected SkeletonAnimation _expiringAnim;
    [SerializeField] UIRemainedTurnBase _remainedTurn;
    [SerializeField] UIKeyInfo _keyInfo;

    /// <summary>
    /// Set only when PlayCardDraw runs with true, and cleared in ClearHpnCase. SetCardAlert also
    /// reads it to choose between the forced draw-then-alert animation and the direct alert
    /// animation.
    /// </summary>
    private bool _wasPlayed;
    /// <summary>
    /// Holds the case state from the last StartMoving call, so the executed sound and the 0.85
    /// shrink run only on the step into COPED.
    /// </summary>
    private HpnCaseState _curState;
    public UIButton hpnCardButton;
    private CommonUIState _uiHpnCardState = CommonUIState.Normal;
    private HappeningCase _refHpnCase = null;
    /// <summary>
    /// SetCallback replaces any earlier value, and ClearHpnCase runs it once and then drops it, so
    /// each spawn needs its own callback.
    /// </summary>
    private System.Action _callbackDispawn;                // card가 despawn 될 때의 콜백

    private Vector3 _destPos;
    /// <summary>
    /// Looked up in Init after the first ActivateCard call, so on a card's first Init that call
    /// finds it null and skips it.
    /// </summary>
    private UIKeyNavigationIfNotDialogue _keyNavigation;

    #region props
    public bool WasPlayed { get => _wasPlayed; }
    public HappeningCase RefHpnCase { get => _refHpnCase; }
    public HpnCaseState CurState { get => _curState; }
    #endregion

    public void SetCallback(System.Action callback)
    {
        _callbackDispawn = callback;
    }

    /// <summary>
    /// _refHpnCase must be set before ActivateCard, because ActivateCard reads its State. The
    /// quick-load path marks the card Using and skips the draw animation and sound.
    /// </summary>
    public void Init(HappeningCase refHpnCase, int nIndex, bool isForQuickLoadInProgress = false)
    {
        _refHpnCase = refHpnCase;
        ActivateCard(false);

        _expiringAnim.gameObject.SetActive(false);

        if (isForQuickLoadInProgress)
        {
            _uiHpnCardState = CommonUIState.Using;

            _uiStateCtrl.SetInactiveAll();

            _onSelectedEffect.SetActive(false);
            InitCardInfoForInProgressWhenQuickLoad();
            UpdateUIState();
        }
        else
        {
            _uiHpnCardState = CommonUIState.Normal;

            _uiStateCtrl.SetInactiveAll();
            _onSelectedEffect.SetActive(false);
            InitCardInfo();
            UpdateUIState();
        }

        // Binds the key hint to an action named from the slot index, for example nIndex 3 gives
        // "Num3".
        _keyInfo.SetActionName($"Num{nIndex}", true);

        _keyNavigation = GetComponent<UIKeyNavigationIfNotDialogue>();

        // Only in the Move phase is the card enabled at once; in any other phase it stays disabled
        // from the ActivateCard(false) call above.
        if (PhaseManager.Instance.CurrentType == PhaseType.Move)
        {
            StageView.Instance.UIHpnCardList.RepositionCardGrid(PhaseType.Move);
            ActivateCard(true);
        }
    }

    /// <summary>
    /// The disabled background serves as the active flag, so a disabled card keeps the key hint as
    /// ActivateCard last left it.
    /// </summary>
    private void SetActiveKeyInfo(bool isActive)
    {
        if (!_DisabledBgImg.gameObject.activeSelf)
        {
            _keyInfo.gameObject.SetActive(isActive);
        }
    }

    //----- Init Card State with Props
    void InitCardInfo()
    {
        if (_refHpnCase == null)
            return;

        // The object name carries the remaining turns, for example 3 turns and UName X give
        // "(3T)UIHpnCard_X". UpdateLabels rewrites it on each refresh.
        name = $"({_refHpnCase.RemainedTurn}T)UIHpnCard_{_refHpnCase.UName}";

        _txtTitle.text = _refHpnCase.L10N_Title;        
        _imgHpnThumb.spriteName = _refHpnCase.ThumbIconImg;

        // Any other camp type leaves the previous ribbon sprite, which a pooled card may still
        // hold from earlier use.
        switch (_refHpnCase.MainCampType)
        {
            case CampType.MOUNTAIN:
                _campFlagImg.spriteName = "hpncard_thumb_ribbon_forest";
                break;
            case CampType.SEASIDE:
                _campFlagImg.spriteName = "hpncard_thumb_ribbon_seaside";
                break;
            case CampType.INN:
                _campFlagImg.spriteName = "hpncard_thumb_ribbon_inn";
                break;
        }

        UpdateLabels();
        
        _uiWorkertem1.InitWorkerItem();
        _uiWorkertem2.InitWorkerItem();
        _uiWorkertem3.InitWorkerItem();
        _priceInfos.Reposition();

        // Passing false hides the animated card and disables the button without setting
        // _wasPlayed, so a later PlayCardDraw(true) can still play the draw.
        PlayCardDraw(false);
        gameObject.SetActive(true);

        // The badge shows only when the case has a happening tied to its expiry and that info is
        // not hidden.
        if (_refHpnCase.HpnAtExpiration != null && _refHpnCase.HideExpireInfo == false)
        {            
            _imgHaveExpiredBadge.SetActive(true);
        }
        else
        {
            _imgHaveExpiredBadge.SetActive(false);
        }
    }

    /// <summary>
    /// Same setup as InitCardInfo except it leaves out PlayCardDraw, so the animated card and
    /// button stay as they were.
    /// </summary>
    private void InitCardInfoForInProgressWhenQuickLoad()
    {
        if (_refHpnCase == null)
            return;

        name = $"({_refHpnCase.RemainedTurn}T)UIHpnCard_{_refHpnCase.UName}";

        _txtTitle.text = _refHpnCase.L10N_Title;       
        _imgHpnThumb.spriteName = _refHpnCase.ThumbIconImg;

        switch (_refHpnCase.MainCampType)
        {
            case CampType.MOUNTAIN:
                _campFlagImg.spriteName = "hpncard_thumb_ribbon_forest";
                break;
            case CampType.SEASIDE:
                _campFlagImg.spriteName = "hpncard_thumb_ribbon_seaside";
                break;
            case CampType.INN:
                _campFlagImg.spriteName = "hpncard_thumb_ribbon_inn";
                break;
        }

        UpdateLabels();
        _uiWorkertem1.InitWorkerItem();
        _uiWorkertem2.InitWorkerItem();
        _uiWorkertem3.InitWorkerItem();
        _priceInfos.Reposition();

        gameObject.SetActive(true);

        if (_refHpnCase.HpnAtExpiration != null && _refHpnCase.HideExpireInfo == false)
        {
            _imgHaveExpiredBadge.SetActive(true);
        }
        else
        {
            _imgHaveExpiredBadge.SetActive(false);
        }
    }
    #region Button events
    /// <summary>
    /// EXPIRED cases and any state other than those listed ignore the click.
    /// </summary>
    public void ClickHappeningCard()
    {
        // 스킬사용 중에는 상호작용 X
        if (SkillManager.Instance.IsOnSkillProgress)
            return;

        if (_refHpnCase == null)
        {
            Debug.Log("ERROR - HappeningCard and HappeningCase aren't connected.");
            return;
        }

        if (_refHpnCase.State == HpnCaseState.NORMAL || _refHpnCase.State == HpnCaseState.RESERVED)
        {
            HappeningCaseManager.Instance.TryToExecuteHpnCase(_refHpnCase);
        }
        else if (_refHpnCase.State == HpnCaseState.COPED)
        {
            QuestInfoPopup.Instance.ShowHpnInfo(_refHpnCase, null);
        }
    }

    public void UpdateCardUI()
    {
        UpdateUIState();
        UpdateLabels();
    }

    /// <summary>
    /// When a coped case has no progressing item, _remainedTurn keeps whatever visibility it had
    /// before.
    /// </summary>
    void UpdateLabels()
    {
        if (_refHpnCase == null)
            return;

        name = $"({_refHpnCase.RemainedTurn}T)UIHpnCard_{_refHpnCase.UName}";
        if (_refHpnCase.State != HpnCaseState.COPED)
        {
            _txtDeadLine.gameObject.SetActive(true);

            //무제한 퀘스트는 몇턴 남았는지 표시하지 않음. 아니면 남은턴으로 알려줌
            if (TableDataManager.Instance.FindHappeningCaseData(_refHpnCase.UName).deadline == "99T")
                _txtDeadLine.text = Localization.Get("STRSYS_UI_HPNCARD_NODEADLINE", true);
            else
                _txtDeadLine.text = string.Format(Localization.Get("STRSYS_UI_STAGE_COMMON_REMAINEDTURN", true), _refHpnCase.RemainedTurn);
            _remainedTurn.gameObject.SetActive(false);
        }

        else
        {
            _txtDeadLine.gameObject.SetActive(false);

            if (_refHpnCase.CurProgressingItem != null)
            {
                // Shows one more than the item's RemainTurn, for example RemainTurn 0 shows 1.
                _remainedTurn.SetTurn(_refHpnCase.CurProgressingItem.RemainTurn + 1);
                _remainedTurn.gameObject.SetActive(true);
            }
        }

        // For example, RemainedTurn 0 on a NORMAL case triggers the alert. SetCardAlert then
        // overwrites the deadline text set above, so this check must come after it.
        if (_refHpnCase.RemainedTurn < 1 && _refHpnCase.State == HpnCaseState.NORMAL)
        {
            SetCardAlert(true);
        }
        else
        {
            SetCardAlert(false);
        }

    }

    void UpdateUIState()
    {
        if (_refHpnCase == null)
            return;

        // The comparison is by reference, so the glow appears only while the decision popup holds
        // this exact case object.
        bool bActiveSelect = (HappeningDecisionPopup.Instance.RefHpnCase == _refHpnCase);
        _onSelectedEffect.SetActive(bActiveSelect);

        string strState;

        switch (_refHpnCase.State)
        {
            case HpnCaseState.NORMAL:
                strState = "Normal";
                SetActiveKeyInfo(true);
                break;
            case HpnCaseState.RESERVED:
                strState = "Reserved";
                _animCard.SetCardAnim(0);
                SetActiveKeyInfo(true);
                break;
            case HpnCaseState.COPED:
                strState = "Using";
                _animCard.SetCardAnim(0);
                SetActiveKeyInfo(false);
                break;
            // An expired card uses the same "Using" visual as a coped one; StartMoving then adds
            // the expiry effect.
            case HpnCaseState.EXPIRED:
                strState = "Using";
                SetActiveKeyInfo(false);
                break;
            default:
                strState = "Disabled";
                SetActiveKeyInfo(false);
                break;
        }

        _uiStateCtrl.SetState(strState);
        // Each worker item gets its fixed slot number, 1 to 3.
        _uiWorkertem1.ReflectHpnItemToWorkerItem(1);
        _uiWorkertem2.ReflectHpnItemToWorkerItem(2);
        _uiWorkertem3.ReflectHpnItemToWorkerItem(3);
        _priceInfos.Reposition();

        // 만료됐을 때 빛 나는 연출 부분
        StartMoving(_refHpnCase);
    }

    /// <summary>
    /// A new Complete handler is registered on every call that sees EXPIRED. A coped case with a
    /// finished item shrinks to zero over 0.2 seconds, and both paths end in ClearHpnCase.
    /// </summary>
    private void StartMoving(HappeningCase hpnCase)
    {
        HpnCaseState curState = hpnCase.State;
        if (curState == HpnCaseState.EXPIRED)
        {
            bool isHappeningHaveExpired = (_refHpnCase.HpnAtExpiration != null);
            string animName = isHappeningHaveExpired ? "haveExpired" : "normal";
            string sfxName = isHappeningHaveExpired ? "sfx_card_disappear_negative" : "sfx_card_disappear_general";

            _animCard.gameObject.SetActive(false);
            _expiringAnim.gameObject.SetActive(true);

            _expiringAnim.state.SetAnimation(0, animName, false).Complete += delegate
            {
                StopMoving();
            };
            SoundManager.Instance.PlaySoundByName(sfxName, 0f);
        }
        else if (curState == HpnCaseState.COPED)
        {
            if (hpnCase.HasDoneHpnItem != null)
            {
                TweenScale.Begin(gameObject, 0.2f, Vector3.zero).SetOnFinished(() =>
                {
                    StopMoving();
                });
            }
            
            // The 0.85 tween runs only when no finished item has started the shrink to zero.
            if (_curState != curState)
            {
                if (hpnCase.HasDoneHpnItem == null)
                    TweenScale.Begin(gameObject, 0.2f, Vector3.one * 0.85f);
                SoundManager.Instance.PlaySoundByName("sfx_card_executed", 0f);

            }
        }

        // Stored after handling, so the next call can tell whether the state changed.
        _curState = curState;
    }

    private void StopMoving() // 만료됐을 때 연출을 위해 위치는 유지하고, card 데이터만 제거
    {
        ClearHpnCase();
    }
    #endregion

    //모든과정이 끝나고 원래의 상태로 돌아감.
    public void ClearHpnCase()
    {
        // Returns the card to a blank pooled state. The scale reset undoes any shrink tween before
        // the card is reused.
        _refHpnCase = null;
        this.name = "UIHpnCard";
        _txtDeadLine.text = "";
        _uiHpnCardState = CommonUIState.Normal;
        hpnCardButton.isEnabled = false;

        _uiStateCtrl.SetInactiveAll();
        _onSelectedEffect.SetActive(false);
        _expiringAnim.gameObject.SetActive(false);

        _wasPlayed = false;
        transform.localScale = Vector3.one;

        UILoader.Despawn(transform);

        // Runs after the despawn and is then nulled, so a second clear does not call it again.
        _callbackDispawn?.Invoke();
        _callbackDispawn = null;
    }

    /// <summary>
    /// After the draw has played, further calls do nothing until ClearHpnCase resets _wasPlayed.
    /// </summary>
    public void PlayCardDraw(bool isActive)
    {
        if (_wasPlayed)
        {
            return;
        }

        _animCard.gameObject.SetActive(isActive);
        _animCard.SetCardAnim(1);
        hpnCardButton.isEnabled = isActive;

        if (isActive)
        {
            SoundManager.Instance.PlaySoundByName("sfx_card_draw", 0f);
            _wasPlayed = true;
        }
    }

    /// <summary>
    /// Needs a bound case because it reads State. Key hints for EXPIRED or COPED cases are left
    /// untouched.
    /// </summary>
    public void ActivateCard(bool toBeActive)
    {
        _DisabledBgImg.gameObject.SetActive(!toBeActive);

        if (toBeActive == false)
        {
            _txtTitle.alpha = 0.5f;
        }
        else
        {
            _txtTitle.alpha = 1f;
        }

        hpnCardButton.isEnabled = toBeActive;

        if (_keyNavigation != null)
            _keyNavigation.enabled = toBeActive;

        if (_refHpnCase.State != HpnCaseState.EXPIRED && _refHpnCase.State != HpnCaseState.COPED)
            _keyInfo.gameObject.SetActive(toBeActive);
    }

    /// <summary>
    /// Relies on Init having already fetched _keyNavigation.
    /// </summary>
    public void SetKeyNavigation(GameObject up, GameObject down)
    {
        _keyNavigation.onUp = up;
        _keyNavigation.onDown = down;
    }

    /// <summary>
    /// Before the draw has played, the alert is chained after the draw animation; once it has
    /// played, the alert plays directly. Clearing the alert resets the idle animation only if the
    /// draw has not played.
    /// </summary>
    void SetCardAlert(bool isAlert)
    {

        if (isAlert)
        {
            _txtDeadLine.text = Localization.Get("STRSYS_UI_HPNCARD_LASTTURN", true);
            _txtDeadLine.color = UIColor.Red;

            if (!_wasPlayed)
            {
                _animCard.SetCardAnim(1, true);
            }
            else
            {
                _animCard.SetCardAnim(2);
            }
        }
        else
        {
            _txtDeadLine.color = UIColor.DarkBrown;

            if (!_wasPlayed)
            {
                _animCard.SetCardAnim(0);
            }
        }
    }

    void OnHover(bool isOver)
    {
        if (isOver)
        {
            // The tooltip is placed 0.05 units above the card's position.
            CommonToolTip.Instance.Show(_refHpnCase.L10N_Title, transform.position + new Vector3(0f, 0.05f, 0f));           
        }
        else
        {
            CommonToolTip.Instance.Hide();
        }
    }
}
