/*
 * Drives a gold progress slider with thumb markers and goal tooltips. SetSliderInfo scales
 * earnings by the upper goal and places the first thumb at the lower goal's share of the bar
 * width, showing both goal tooltips. SetSliderInfo_FM uses a single goal, puts the thumb at the
 * bar's full width and hides the second tooltip. Both write the earned amount to the label when
 * one is assigned.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMonthIncomeSlider : MonoBehaviour
{
    [SerializeField] UISlider _earnGoldSlider;
    [SerializeField] List<GameObject> _earnGoldThumbs = new List<GameObject>();
    [SerializeField] List<GameObject> _earnGoldThumbFxs = new List<GameObject>();
    [SerializeField] List<UIShowToolip> _earnGoldTooltip = new List<UIShowToolip>();
    [SerializeField] UILabel _textGoldEarn;

    // 스토리모드 전용
    public void SetSliderInfo(int goldEarn, int monthGoldMin, int monthGoldMax) {
        // 0.1  =  X / 500 (최대)
        _earnGoldSlider.value = (float)goldEarn / (float)monthGoldMax;

        // Example: min 200, max 500 and a 300-pixel foreground put the first thumb at 0.4 × 300 =
        // 120.
        float monthGoldMin_Ratio = (float)monthGoldMin / (float)monthGoldMax;

        _earnGoldThumbs[0].transform.localPosition = new Vector3(_earnGoldSlider.foregroundWidget.width * monthGoldMin_Ratio, 0, 0);

        _earnGoldTooltip[0].gameObject.SetActive(true);
        _earnGoldTooltip[1].gameObject.SetActive(true);
        _earnGoldTooltip[0].tooltipDesc = $"{Localization.Get("tooltip_fineGoal1st")}:\n[GOLD] {monthGoldMin}".ReplaceToRichText();
        _earnGoldTooltip[1].tooltipDesc = $"{Localization.Get("tooltip_fineGoal2nd")}:\n[GOLD] {monthGoldMax}".ReplaceToRichText();

        if (_textGoldEarn != null) {
            _textGoldEarn.text = goldEarn.ToString();
        }
    }

    // FM 두더지 전용
    public void SetSliderInfo_FM(int goldEarn, int goldGoal) {
        // 0.1  =  X / 500 (최대)
        _earnGoldSlider.value = (float)goldEarn / (float)goldGoal;

        // 슬라이더 너비와 터치포인트 위치 위치
        _earnGoldThumbs[0].transform.localPosition = new Vector3(_earnGoldSlider.foregroundWidget.width, 0, 0);

        //골드 목표 및 장식용
        _earnGoldTooltip[0].tooltipDesc = $"{Localization.Get("tooltip_fineGoal1st")}:\n[GOLD] {goldGoal}".ReplaceToRichText();
        // The first tooltip is not reactivated here, so it keeps whatever active state it already
        // has.
        _earnGoldTooltip[1].gameObject.SetActive(false);

        if (_textGoldEarn != null) {
            _textGoldEarn.text = goldEarn.ToString();
        }
    }

    public void SetValue(float fValue) {
        _earnGoldSlider.value = fValue;
    }
}
