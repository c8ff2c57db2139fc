/*
 * Builds one camp's status panel: income previews for gold, doubt and fame, a doubt gauge and
 * label, a capacity label and button, and the fame widget. Init must run first. It clears the
 * pending values, copies doubt and capacity from the camp stats and draws them. Later Update calls
 * compare against those stored values to show changes. The camp field chooses whether mountaintop
 * or seaside stats are read from the stage manager.
 */
using UnityEngine;

public class UICampStatusInfo : MonoBehaviour
{
    public CampType camp;
    
    #region 일일 잠정획득 금액
    [SerializeField] private UICampStatusIncome _incomeGold;
    [SerializeField] private UICampStatusIncome _incomeDoubt;
    [SerializeField] private UICampStatusIncome _incomeFame;
    #endregion
    
    #region 의심도
    public UILabel lab_doubt;
    public UILabel lab_doubt_var;
    [SerializeField] private UISprite gaugeDoubtDummy;
    #endregion
    
    #region 인원 수
    public UIButton bt_capacity;
    public UILabel lab_capacity;
    public UILabel lab_capacity_var;
    #endregion
    
    #region 평판
    [SerializeField] private UICampStatusFame _statFame;
    #endregion 

    #region 자식 객체
    [SerializeField] private Animator animDoubt;
    [SerializeField] private UISprite damageBg;
    [SerializeField] private GameObject statusGroup;
    #endregion
    
    #region 문의
    [SerializeField] private UISprite[] imgSuspicionMeters;
    #endregion
    
    /// <summary>
    /// Last doubt value drawn. The difference to the next update drives the label, flash and sound.
    /// </summary>
    private int _curDoubt;
    private int _curCapacity;
    private int _maxCapacity;
    private Vector3 _originDoubtPos;
    /// <summary>
    /// Reset by Init, so the first UpdateDoubtUI after it only fills the gauge and shows a
    /// percentage, with no change effects.
    /// </summary>
    private bool _didFirstDoubtUpdate;

    private bool _isFirstFameUpdateWhenStageInit = true;
    
    private void Start()
    {
        bt_capacity.isEnabled = false;
        _originDoubtPos = animDoubt.transform.localPosition;
    }

    public void Init(CampStatOnStage refCampStat)
    {
        lab_doubt_var.gameObject.SetActive(false);
        // Passing zero for all three hides every income preview and the gained fame gauge.
        ShowChangeAllUncollectedUI(0, 0, 0);

        lab_capacity.gameObject.SetActive(true);
        lab_capacity_var.gameObject.SetActive(false);

        _curDoubt = refCampStat.CurDoubt;
        _curCapacity = refCampStat.CurCapacity;
        _maxCapacity = refCampStat.MaxCapacity;
        _didFirstDoubtUpdate = false;

        UpdateDoubtUI(refCampStat.CurDoubt, refCampStat.MaxDoubt);
        // Drawn without animation, so stage setup plays no fame gain effect.
        UpdateFameUI(false);//명왕이나 심해나 일단 표시는 엔진에서 구한 값을 넣어두고
        UpdateCapacityUI(_curCapacity);

        foreach (UISprite star in imgSuspicionMeters)
        {
            // Each meter's parent object is hidden, not the sprite itself.
            star.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only the maximum and the label are refreshed. _curCapacity is left as is, so the next
    /// UpdateCapacityUI still compares to the earlier value.
    /// </summary>
    public void RefreshInfoForFmNextWeek(CampStatOnStage refCampStat)
    {
        _maxCapacity = refCampStat.MaxCapacity;
        lab_capacity.text = string.Format("{0}/{1}", refCampStat.CurCapacity, _maxCapacity);
    }

    private void ShowChangeGoldUI(int varIncome)
    {
        if (varIncome != 0)
        {
            _incomeGold.SetLabelIncome(varIncome);
        }
        else
        {
            _incomeGold.HideIncome();
        }
    }

    private void ShowChangeDoubtUI(int varDoubt)
    {
        if (varDoubt != 0)
        {
            _incomeDoubt.SetLabelIncome(varDoubt);
        }
        else
        {
            _incomeDoubt.HideIncome();
        }
    }

    private void ShowChangeFameUI(int varFame)
    {
        int fameMaxValueOnTier = (camp == CampType.MOUNTAINTOP) 
            ? InnManagerOnStage.Instance.CampStat_Mou.CurFameMaxValueOnTier
            : InnManagerOnStage.Instance.CampStat_Sea.CurFameMaxValueOnTier;
        
        // Both branches pass varFame on to the fame widget; zero makes it hide its gained gauge.
        if (varFame != 0)
        {
            _statFame.SetFameIncomeValue(varFame, fameMaxValueOnTier);
            _incomeFame.SetLabelIncome(varFame);
            return;
        }
        
        _incomeFame.HideIncome();
        _statFame.SetFameIncomeValue(varFame, fameMaxValueOnTier);
    }

    public void ShowChangeAllUncollectedUI(int varIncome, int varFame, int varDoubt)
    {
        ShowChangeGoldUI(varIncome);
        ShowChangeFameUI(varFame);
        ShowChangeDoubtUI(varDoubt);
    }
    
    #region 평판
    public void UpdateFameUI(bool animateUI)
    {
        Fame fameInfo = (camp == CampType.MOUNTAINTOP) 
            ? InnManagerOnStage.Instance.CampStat_Mou.FameInfos 
            : InnManagerOnStage.Instance.CampStat_Sea.FameInfos;

        _statFame.SetFameValue(camp, fameInfo, animateUI);

        if (_isFirstFameUpdateWhenStageInit)
        {
            _isFirstFameUpdateWhenStageInit = false;
            return;
        }
    }
    #endregion

    #region 의심도
    public void UpdateDoubtUI(int currentDoubt, int maxDoubt)
    {
        lab_doubt.GetComponent<UIShowToolip>().tooltipDesc = string.Format("{0} {1}/{2}", Localization.Get("STRSYS_UI_TERM_DOUBT"), currentDoubt, maxDoubt);
        float curMaxDoubt = (float)currentDoubt / (float)maxDoubt;
        gaugeDoubtDummy.fillAmount = curMaxDoubt;

        if (!_didFirstDoubtUpdate)
        {
            // The first update shows an integer percentage: 37 of 120 gives 3700 / 120 = 30 %.
            // Later updates switch to the current/max format.
            lab_doubt.text = $"{currentDoubt * 100 / maxDoubt} %";
            _didFirstDoubtUpdate = true;
            return;
        }

        int varDoubt = currentDoubt - _curDoubt;
        // While the previous change label is still visible, its number is merged into the new
        // difference: "+5" showing plus a new +3 displays "+8".
        if (lab_doubt_var.gameObject.activeSelf)
        {
            varDoubt += System.Convert.ToInt32(lab_doubt_var.text);
            lab_doubt_var.gameObject.SetActive(false);
        }
        
        lab_doubt.text = $"{currentDoubt}/{maxDoubt}";
        _curDoubt = currentDoubt;

        // With no change the label stays hidden and no sound or effect plays.
        if (varDoubt == 0)
        {
            return; 
        }

        lab_doubt_var.text = varDoubt > 0
            ? $"+{varDoubt}"
            : $"{varDoubt}";

        lab_doubt_var.gameObject.SetActive(true);

        // 실물 눈으로 보고 싶어서 강제로 해보는 것! -> 과연 잘 될 것인가?!
        TweenAlpha varDoubtDeactive = lab_doubt_var.GetComponent<TweenAlpha>();
        if (varDoubtDeactive != null)
        {
            // When the fade finishes the label is hidden, so merging only happens while an earlier
            // change is still on screen.
            varDoubtDeactive.SetOnFinished(() => { lab_doubt_var.gameObject.SetActive(false); });
        }

        // 의심도 증가
        if (varDoubt > 0)
        {
            // A rise flashes the damage background until its fade ends, plays the hurt camera
            // effect if the main camera has CameraControl, and plays the rise sound.
            damageBg.gameObject.SetActive(true);
            damageBg.GetComponent<TweenAlpha>().SetOnFinished(() =>
            {
                damageBg.gameObject.SetActive(false);
            });

            CameraControl cameraControl = UnityEngine.Camera.main.GetComponent<CameraControl>();
            if (cameraControl != null)
            {
                cameraControl.PlayCameraEffect(CameraEffectType.HURT);
            }

            SoundManager.Instance.PlaySoundByName("sfx_doubtUp");
        }
        // 의심도 감소
        else
        {
            SoundManager.Instance.PlaySoundByName("sfx_doubtDown");
        }
    }
    #endregion
    
    #region 인원 수
    public void UpdateCapacityUI(int targetValue)
    {
        // The label is always rewritten, but the scale pulse plays only when the value actually
        // changed.
        int varCapacity = targetValue - _curCapacity;
        lab_capacity.text = $"{targetValue}/{_maxCapacity}";
        _curCapacity = targetValue;

        if (varCapacity == 0)
        {
            return;
        }

        TextEffect.PlayScaleAnim(lab_capacity);
    }

    /// <summary>
    /// Opens the today log for this camp only during the move phase before it has executed, and
    /// only while no card or tile skill is in progress.
    /// </summary>
    public void ShowCapacityInfo()
    {
        // 지금은 문제가 없지만, 방문객 입실 중 문파 UI를 클릭하는 경우 대한 대비
        if (PhaseManager.Instance.CurrentType != PhaseType.Move || 
            PhaseManager.Instance.CurrentPhase.HasExecuted)
        {
            return;
        }

        if (SkillManager.Instance.IsCardInProgress || 
            SkillManager.Instance.IsTileInProgress || 
            SkillManager.Instance.IsTileInProgress)
        {
            return;
        }
        
        StageView.Instance.OpenMenuPopup(StageMenuTab.TODAY_LOG);
        StageMenuPopup.Instance.SetSubTab(camp);
    }
    
    public void EnableEmblemButton(bool doEnable)
    {
        bt_capacity.isEnabled = doEnable;
    }
    #endregion

    public void SetDoubtGaugeActive(bool isActive)
    {
        if (isActive)
        {
            animDoubt.gameObject.SetActive(true);

            // Showing the gauge slides the status group back to its origin over 0.15 seconds.
            TweenPosition.Begin(statusGroup, 0.15f, new Vector3
                (0f, 0f, 0f));
        }

        else
        {
            animDoubt.gameObject.SetActive(false);

            // Hiding the gauge shifts the group almost instantly by +320 on x for seaside and -320
            // for mountaintop.
            TweenPosition.Begin(statusGroup, 0.01f, new Vector3
                (camp == CampType.SEASIDE? 320f : -320f, 0f, 0f));
        }
    }
}
