/*
 * Starts stage background music on enable, passing a stage index to the sound manager.
 */
using UnityEngine;

/// <summary>
/// 몇 주차 인지에 따라 스테이지 배경음악 재생
/// </summary>
public class PlayStageBgm : MonoBehaviour
{
    [SerializeField] private SoundDataAsset soundDataAsset;
    [SerializeField] private float delay;

    private void OnEnable()
    {
        var stageNum = 0;
        // Free mode always uses 1; otherwise stage 3 gives 2.
        if (StageView.Instance.IsFreeMode)
            stageNum = 1;
        else
            stageNum = StageManager.Instance.CurWeekInitData.stageNumber - 1;
        
        SoundManager.Instance.PlayBGM(soundDataAsset, delay, true, stageNum);
    }
}
