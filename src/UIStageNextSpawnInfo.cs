/*
 * Shows the next arrivals of the mountain and seaside camps, refreshing both panels each time it
 * is shown and hiding them together.
 */
using UnityEngine;

/// <summary>
/// The next arrivals of both camps.
/// </summary>
public class UIStageNextSpawnInfo : MonoBehaviour
{
    [SerializeField] private UICampNextSpawnInfo _infoForest;
    [SerializeField] private UICampNextSpawnInfo _infoSeaside;

    public void ShowNextSpawnInfos()
    {
        gameObject.SetActive(true);
        // The forest panel is given the MOUNTAIN camp.
        _infoForest.UpdateUI(CampType.MOUNTAIN);
        _infoSeaside.UpdateUI(CampType.SEASIDE);
    }

    public void HideNextSpawnInfos()
    {
        gameObject.SetActive(false);
    }
}
