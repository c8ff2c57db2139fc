/*
 * Draws a character's favor gauge: a row of gauge cells, one marker per favor rank placed along
 * that row, and a face sprite for the current rank. One entry point reads a live CharacterInStage.
 * The other takes saved CharacterRecordData and recomputes the maximum score and rank from table
 * data and UnlockPsStep. Both first show or hide the widget by grade and stop for NORMAL and
 * below. They then colour and hide cells, reposition the grid, and place the rank markers through
 * SetFavorScoreState.
 */
using UnityEngine;

public class UICharacterFavorScore : MonoBehaviour {
    [SerializeField] private UISprite[] _imgFavorScore;
    [SerializeField] private UISprite _imgScoreFace;
    [SerializeField] private UISprite[] _imgFavorGauges;
    [SerializeField] private UIGrid _favorCanGrid;
    [SerializeField] private UISprite _imgFavorGaugeBg;


    public void SetFavorScore(CharacterInStage refCharacter) {
        // In free mode the widget is hidden and nothing else is updated.
        if (StageView.Instance.IsFreeMode) {
            gameObject.SetActive(false);
            return;
        }
        SetFavorScoreGraph(refCharacter.Grade);

        // SetFavorScoreGraph has already hidden the widget for these grades, so there is nothing
        // more to fill.
        if (refCharacter.Grade <= CharacterGrade.NORMAL) {
            return;
        }

        // Cells up to the maximum score are shown and the rest hidden. Cells below the current
        // score are dark and the remaining shown ones are light. For example, a max of 5 and a
        // score of 2 colour cells 0–1 Brown600 and cells 2–4 Brown300.
        for (int i = 0; i < _imgFavorGauges.Length; i++) {
            if (i < refCharacter.GetMaxFavorScore) {
                _imgFavorGauges[i].gameObject.SetActive(true);
                if (i < refCharacter.FavorScore) {
                    _imgFavorGauges[i].color = UIColor.Brown600;
                } else {
                    _imgFavorGauges[i].color = UIColor.Brown300;
                }
            } else {
                _imgFavorGauges[i].gameObject.SetActive(false);
            }
        }

        _favorCanGrid.Reposition();
        
        // Each rank marker sits at x = (table value − 1) × cellWidth, using table row 0 for UNIQUE
        // and row 1 otherwise. For example, a hypothetical table value of 4 with a cell width of
        // 30 gives x = 90.
        for (int i = 0; i < (int)FavorRank.Size; i++) {
            int state;
            FavorRank targetRank = (FavorRank)i;
            // For non-UNIQUE grades, rank index 2 gets the RAW state, which hides its marker while
            // still positioning it.
            if (refCharacter.Grade != CharacterGrade.UNIQUE && i == 2) { // 영원히
                SetFavorScoreState((int)FavorScoreIconState.RAW, _imgFavorScore[i], (DIConstants.UnlockInfos_FavorScore_Story[1,i] - 1) * (int)_favorCanGrid.cellWidth);
            } else {
                (bool isAble, bool isDone) = refCharacter.FindUnlockStoryProgressInfo(targetRank);
                if (isAble && isDone) {
                    state = (int)FavorScoreIconState.DONE;
                } else if (isAble && !isDone) {
                    state = (int)FavorScoreIconState.ABLE;
                } else {
                    state = (int)FavorScoreIconState.NORMAL;
                }
                // Only the NORMAL state leaves the marker visible; ABLE and DONE hide it.
                SetFavorScoreState(state, _imgFavorScore[i],
                    (DIConstants.UnlockInfos_FavorScore_Story[refCharacter.Grade == CharacterGrade.UNIQUE ? 0 : 1, i] - 1)
                        * (int)_favorCanGrid.cellWidth);
            }
        }
        // The face sprite name embeds the numeric value of the current rank.
        _imgScoreFace.spriteName = $"favorscore_lvl_{(int)refCharacter.CurFavorRank}";
        
    }
    
    // 데이터에서 새로 계산해서 생성
    public void SetFavorScore(CharacterRecordData refCharacter) {

        // The grade comes from table data looked up by UName, not from the record itself.
        CharacterData targetCharacter = TableDataManager.Instance.FindCharacterData(refCharacter.UName);
        SetFavorScoreGraph(targetCharacter.grade);
        
        if (targetCharacter.grade <= CharacterGrade.NORMAL) {
            return;
        }
        
        int maxFavorScore = DIConstants.MaxFavorScore_Story((int)targetCharacter.grade);
        for (int i = 0; i < _imgFavorGauges.Length; i++) {
            if (i < maxFavorScore) {
                _imgFavorGauges[i].gameObject.SetActive(true);
                if (i < refCharacter.FavorScore) {
                    _imgFavorGauges[i].color = UIColor.Brown600;
                } else {
                    // Unfilled cells use Brown200 here, a different shade from the in-stage path.
                    _imgFavorGauges[i].color = UIColor.Brown200;
                }
            } else {
                _imgFavorGauges[i].gameObject.SetActive(false);
            }
        }

        // The background height grows with the number of cells. For example, 5 cells of height 20
        // give 5 × 20 + 72 = 172.
        _imgFavorGaugeBg.height = maxFavorScore * (int)_favorCanGrid.cellHeight + 72;

        _favorCanGrid.Reposition();
        
        for (int i = 0; i < (int)FavorRank.Size; i++) {
            int state;
            FavorRank targetRank = (FavorRank)i;
            if (targetCharacter.grade != CharacterGrade.UNIQUE && i == 2) { // 영원히
                SetFavorScoreState((int)FavorScoreIconState.RAW, _imgFavorScore[i], (DIConstants.UnlockInfos_FavorScore_Story[1,i] - 1) * (int)_favorCanGrid.cellWidth);
            } else {
                // This path yields only DONE or NORMAL and has no ABLE state.
                if (FindUnlockStoryProgressInfo(refCharacter, targetRank)) {
                    state = (int)FavorScoreIconState.DONE;
                } else {
                    state = (int)FavorScoreIconState.NORMAL;
                }

                SetFavorScoreState(state, _imgFavorScore[i],
                    (DIConstants.UnlockInfos_FavorScore_Story[targetCharacter.grade == CharacterGrade.UNIQUE ? 0 : 1, i] - 1)
                        * (int)_favorCanGrid.cellWidth);
            }
        }
        _imgScoreFace.spriteName = $"favorscore_lvl_{(int)GetFavorRank(targetCharacter.grade, refCharacter)}";
    }
    
    /// <summary>
    /// Derives the rank from grade and UnlockPsStep. RARE reaches LOVE only at step 2. UNIQUE gives
    /// LIKE at step 2 and LOVE at step 3. Every other case is NORMAL.
    /// </summary>
    private FavorRank GetFavorRank(CharacterGrade grade, CharacterRecordData refCharacter)
    {
        FavorRank result;
        switch (grade)
        {
            case CharacterGrade.RARE:
                if (refCharacter.UnlockPsStep != 2)
                {
                    result = FavorRank.NORMAL;
                }
                else
                {
                    result = FavorRank.LOVE;
                }
                break;
            case CharacterGrade.UNIQUE:
                if (refCharacter.UnlockPsStep == 3)
                {
                    result = FavorRank.LOVE;
                }
                else if (refCharacter.UnlockPsStep == 2)
                {
                    result = FavorRank.LIKE;
                }
                else
                {
                    result = FavorRank.NORMAL;
                }
                break;
            default:
                result = FavorRank.NORMAL;
                break;
        }

        return result;
    }

    private bool FindUnlockStoryProgressInfo(CharacterRecordData refCharacter, FavorRank targetRank)
    {
        // Rank index 1 matches only step 2. Because the match must be exact, earlier ranks are not
        // counted as done once the step has moved past them.
        int targetFilter = (int)targetRank + 1;
        return refCharacter.UnlockPsStep == targetFilter;
    }

    /// <summary>
    /// Only RARE and UNIQUE make the widget visible; every other grade hides it.
    /// </summary>
    private void SetFavorScoreGraph(CharacterGrade targetGrade)
    {
        switch (targetGrade) {
            case CharacterGrade.RARE:
                Show();
                break;
            case CharacterGrade.UNIQUE:
                Show();
                break;
            case CharacterGrade.NORMAL:
            default:
                Hide();
                break;
        }
    }
    
    private void SetFavorScoreState(int state, UISprite targetSprite, int posX)
    {
        switch (state) {
            case (int)FavorScoreIconState.RAW:
                targetSprite.gameObject.SetActive(false);
                break;
            case (int)FavorScoreIconState.NORMAL:
                targetSprite.gameObject.SetActive(true);
                break;
            case (int)FavorScoreIconState.ABLE:
                targetSprite.gameObject.SetActive(false);
                break;
            case (int)FavorScoreIconState.DONE:
                targetSprite.gameObject.SetActive(false);
                break;
        }
        // The x position is always applied, the current y is kept, and z is set to 0. State values
        // not listed above leave the marker's visibility unchanged.
        targetSprite.transform.localPosition = new Vector3(posX, targetSprite.transform.localPosition.y, 0);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
