/*
 * Runs one camp's fame widget. It shows a main gauge filled by current fame over the tier maximum,
 * a second gauge that previews fame about to be gained, a tier icon, a tooltip and gain effects.
 * Either SetFameValue overload refreshes the widget: one reads a Fame object and a table maximum,
 * the other reads the stage camp stats. Both remember the last value and tier, so the next call
 * can size its effect by the difference. SetFameIncomeValue stores the pending gain, and
 * UpdateGainedSlider draws it on top of the last on-tier value.
 */
using UnityEngine;

public class UICampStatusFame : MonoBehaviour
{
    #region 공통 요소
    [SerializeField] private UISprite fameIcon; // IconFame 스프라이트는 명왕/심해를 구분하여 변경한다
    [SerializeField] private UISprite gaugeFame;
    [SerializeField] private UISprite gaugeFameGained; // 현재 획득하려는 평판 양을 보여주는 게이지
    [SerializeField] private UILabel lab_fame;
    [SerializeField] private GameObject _fxUpgrade;
    #endregion

    /// <summary>
    /// Last total fame passed in. The next SetFameValue subtracts it to size the gain effect: 40
    /// then 55 plays +15.
    /// </summary>
    private int _prevValue;
    /// <summary>
    /// Set only by the overload that reads camp stats. It is the base that the pending gain is
    /// added to in UpdateGainedSlider.
    /// </summary>
    private int _prevValueOnTier;
    private FameTier _prevTier;
    /// <summary>
    /// Pending gain last shown. Comparing against it makes the icon pulse once per new value, and
    /// it is reset to 0 when the gauge is hidden.
    /// </summary>
    private int _refFameIncomeValue;
    /// <summary>
    /// Set by each SetFameValue call. It selects the mountaintop or seaside stats in
    /// UpdateGainedSlider and the popup camp in ClickFameIcon.
    /// </summary>
    private CampType _thisCamp;

    public void SetFameValue(CampType camp, Fame refFameInfos, bool animateUI = true)
    {
        _thisCamp = camp;
        
        int curFameValue = refFameInfos.CurFameValue;
        FameTier curFameTier = refFameInfos.CurFameTier;
        // The table is indexed by the tier's integer value, so a value of 30 against a maximum of
        // 120 fills the gauge to 0.25.
        int maxFameValueOntier = DIConstants.MaxFameTable[(int)refFameInfos.CurFameTier];
        
        string sTextFame = Localization.Get("STRSYS_UI_TERM_FAME"); // 평판
        lab_fame.text = sTextFame;
        GetComponent<UIShowToolip>().tooltipDesc = string.Format("{0} {1}/{2}", sTextFame, curFameValue, maxFameValueOntier);

        fameIcon.spriteName = DICommonResourceNames.GetSpriteFameTierIconName(curFameTier, camp);
        gaugeFame.fillAmount = (float)curFameValue / (float)maxFameValueOntier;

        // Runs before _prevValue is overwritten, so the difference is taken against the previous
        // call. On the very first call _prevValue is 0, so the whole value counts as gained.
        if (animateUI) PlayFameEffect(curFameValue - _prevValue);

        _prevTier = curFameTier;
        _prevValue = curFameValue;

        UpdateGainedSlider();
    }

    /// <summary>
    /// A zero gain hides the preview gauge and clears the stored gain. A nonzero gain shows the
    /// gauge, pulses the icon only if the value changed, then redraws.
    /// </summary>
    public void SetFameIncomeValue(int fameIncomeValue, int maxValueOnTier)
    {
        // 이펙트 표시
        
        if (fameIncomeValue == 0)
        {
            gaugeFameGained.gameObject.SetActive(false);
            _refFameIncomeValue = 0;
            return;
        }

        gaugeFameGained.gameObject.SetActive(true);

        if (_refFameIncomeValue != fameIncomeValue)
        {
            _refFameIncomeValue = fameIncomeValue;
            PlayScaleAnim(fameIcon.gameObject);
        }
        UpdateGainedSlider();
    }

    private void UpdateGainedSlider()
    {
        // Outside the stage view the preview keeps its old fill, because the maximum is read from
        // the stage camp stats.
        if (ViewLoader.Instance.CurrentViewType != ViewType.StageView)
        {
            return;
        }
        
        int fameMaxValueOntier = (_thisCamp == CampType.MOUNTAINTOP) 
            ? InnManagerOnStage.Instance.CampStat_Mou.CurFameMaxValueOnTier
            : InnManagerOnStage.Instance.CampStat_Sea.CurFameMaxValueOnTier;
        
        // Example: on-tier value 30 plus pending 20 over a maximum of 100 gives a fill of 0.5.
        gaugeFameGained.fillAmount = (float)(_prevValueOnTier + _refFameIncomeValue) / (float)fameMaxValueOntier;
    }

    /// <summary>
    /// A zero difference plays nothing. Otherwise a fame effect is spawned on the popup layer at
    /// this widget's world position and receives the signed difference.
    /// </summary>
    private void PlayFameEffect(int varIncrease)
    {
        if (varIncrease != 0)
        {
            Component getFameEffect = UILoader.SpawnByPath("Prefabs/Effects/VfxGetFame");
            getFameEffect.transform.SetParent(PopupLayer.Instance.transform);
            // Scale is reset to one after reparenting so the effect keeps its intended size under
            // the popup layer.
            getFameEffect.transform.localScale = Vector3.one;
            getFameEffect.transform.position = transform.position;
            getFameEffect.GetComponent<GetFameEffect>().Play(varIncrease);

            // 아이콘 모션을 재생을 한다.
            PlayScaleAnim(fameIcon.gameObject);
        }
    }

    /// <summary>
    /// Pulses the object up to 1.3x over 0.15 seconds. When that finishes, the same tween is reused
    /// to shrink it from its current scale back to one.
    /// </summary>
    private void PlayScaleAnim(GameObject obj)
    {
        float animScale = 1.3f;
        TweenScale twS = TweenScale.Begin(obj, 0.15f, Vector3.one * animScale);
        twS.SetOnFinished(() =>
        {
            twS.from = obj.transform.localScale;
            twS.to = Vector3.one;
            // Rewinding before playing forward makes the tween start from the new from value
            // instead of staying at its end.
            twS.ResetToBeginning();
            twS.PlayForward();
        });
    }

    /// <summary>
    /// Value and tier maximum come from the camp stats, not from the parameters. fameValueSum only
    /// feeds the effect difference and _prevValue, and curTier picks the icon and the upgrade
    /// check.
    /// </summary>
    public void SetFameValue(int fameValueSum, FameTier curTier, CampType camp, bool animateUI = true)
    {
        _thisCamp = camp;
        
        string sTextFame = Localization.Get("STRSYS_UI_TERM_FAME"); // 평판
        int val = (_thisCamp == CampType.MOUNTAINTOP)
            ? InnManagerOnStage.Instance.CampStat_Mou.CurFameValue
            : InnManagerOnStage.Instance.CampStat_Sea.CurFameValue;
        int max = (_thisCamp == CampType.MOUNTAINTOP)
            ? InnManagerOnStage.Instance.CampStat_Mou.CurFameMaxValueOnTier
            : InnManagerOnStage.Instance.CampStat_Sea.CurFameMaxValueOnTier;
        
        gaugeFame.fillAmount = ((float)val) / max;
        lab_fame.text = sTextFame;

        // The upgrade effect fires only when the tier rose since the last call of either overload,
        // and only when animating.
        if (curTier > _prevTier && animateUI)
        {
            _fxUpgrade.SetActive(true);
            Debug.Log("tier upgrade");
        }

        fameIcon.spriteName = DICommonResourceNames.GetSpriteFameTierIconName(curTier, camp);

        // This overload sets the tooltip on the gauge's component, while the other overload sets
        // it on this object.
        gaugeFame.GetComponent<UIShowToolip>().tooltipDesc = string.Format("{0} {1}/{2}", sTextFame, val , max);

        if (animateUI) PlayFameEffect(fameValueSum - _prevValue);

        _prevTier = curTier;
        _prevValue = fameValueSum;
        // Keeps the on-tier value so UpdateGainedSlider can stack the pending gain on it.
        _prevValueOnTier = val;
        UpdateGainedSlider();
    }

    public void ClickFameIcon()
    {
        // Opens the fame info for the camp set by the last SetFameValue call.
        FameInfoPopup.Instance.ShowFameInfo(_thisCamp, false);
    }
}
