/*
 * Fills the next-spawn panel of one camp with the characters that the camp's spawn table lists for
 * the current turn, or shows a localized "none" label when that turn has no entry or an empty one.
 */
using UnityEngine;

public class UICampNextSpawnInfo : MonoBehaviour
{
    [SerializeField]
    private UICharacterThumb[] _nextSpawnCharacter;
    [SerializeField]
    private UILabel _textEmpty;

    public void UpdateUI(CampType camp)
    {
        var spawnTimeTalbe = (camp == CampType.SEASIDE) ? SpawnManager.Instance.SpawnTimeTable_Seaside : SpawnManager.Instance.SpawnTimeTable_Forest;
        var turnCount = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnCountOnWeek : StageManager.Instance.TurnCount;

        // Both tests are needed: the table may be shorter than the turn count, and an entry may be
        // an empty list.
        if(spawnTimeTalbe.Length > turnCount && spawnTimeTalbe[turnCount].Count != 0)
        {
            // Every slot is shown. For example, with 4 slots and 2 spawns, slots 0 and 1 get
            // thumbnails and slots 2 and 3 are shown empty. Spawns beyond the slot count are not
            // displayed.
            for (int i = 0; i < _nextSpawnCharacter.Length; i++)
            {
                if(i < spawnTimeTalbe[turnCount].Count)
                {
                    _nextSpawnCharacter[i].SetCharacterThumbnailBySpawnData(spawnTimeTalbe[turnCount][i]);
                }
                else
                {
                    _nextSpawnCharacter[i].SetEmpty();
                }
                
                _nextSpawnCharacter[i].gameObject.SetActive(true);
            }

            _textEmpty.gameObject.SetActive(false);
        }
        else
        {
            for (int i = 0; i < _nextSpawnCharacter.Length; i++)
            {
                _nextSpawnCharacter[i].gameObject.SetActive(false);
            }

            _textEmpty.text = Localization.Get("STRSYS_UI_COMMON_NONE");
            _textEmpty.gameObject.SetActive(true);
        }
    }
}
