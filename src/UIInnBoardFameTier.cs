/*
 * Sets the fame gauge to the current fame over the tier maximum from a constant table, picks the
 * tier icon for the camp, and writes the fame term with cur/max to the gauge's tooltip.
 */
using UnityEngine;

public class UIInnBoardFameTier : MonoBehaviour
{
    [SerializeField] UISprite fameIcon;
    [SerializeField] UISprite gaugeFame;

    private float gaugeMin=0f;
    private float gaugeMax=1f;

    public void SetFameValue(CampType camp, Fame refFameInfos)
    {
        string fameDesc = Localization.Get("STRSYS_UI_TERM_FAME");

        FameTier tier = refFameInfos.CurFameTier;

        int curVal = refFameInfos.CurFameValue;
        int maxVal = DIConstants.MaxFameTable[(int)tier];

        // With min 0 and max 1 the fill is just the ratio, so 40 of 200 gives 0.2.
        gaugeFame.fillAmount = ((float)curVal / maxVal) * (gaugeMax - gaugeMin) + gaugeMin;

        fameIcon.spriteName = DICommonResourceNames.GetSpriteFameTierIconName(tier, camp);

        gaugeFame.GetComponent<UIShowToolip>().tooltipDesc = $"{fameDesc} {curVal}/{maxVal}";
    }
}
