/*
 * Fills a lobby happening card with its title, thumbnail and draw percentage from a case record,
 * picks a camp ribbon sprite, then shows the card. SetState switches a separate state control by a
 * numeric code and recolors the percentage. Hovering shows the title in the shared tooltip at the
 * card's position.
 */
using UnityEngine;

public class UIHappeningCardInLobby : MonoBehaviour
{
    public UIButton hpnCardButton;

    [SerializeField] protected UIStateControl                      _uiStateCtrl;
    [SerializeField] protected UISprite                            _campFlagImg;
    [SerializeField] protected UISprite                            _DisabledBgImg;
    [SerializeField] protected UILabel                             _txtTitle;
    [SerializeField] protected UILabel                             _txtDrawPercent;
    [SerializeField] protected UISprite                            _imgHpnThumb;
    [SerializeField] protected UIStateControl                      _uiState;



    public void Init(HappeningCaseData refHpnCase, int occurProb, CampType camp) {
        // Clears the first state control before refilling; SetState below drives the second
        // control, _uiState, not this one.
        _uiStateCtrl.SetInactiveAll();

        // A probability of 35 displays as '35%', with no rounding or range check.
        _txtDrawPercent.text = string.Format("{0}%", occurProb);

        _txtTitle.text = refHpnCase.L10N_Title;

        _imgHpnThumb.spriteName = refHpnCase.thumbnailImg;

        // Camps other than the three listed leave the ribbon sprite as it was from any earlier
        // Init.
        switch (camp) {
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

        gameObject.SetActive(true);
        
    }

    public void SetState(int nState) {
        switch (nState) {
            case 0: // Norm
                _uiState.SetState("Normal");
                _txtDrawPercent.color = UIColor.Brown;
                break;
            case 1: // Diff
                _uiState.SetState("Diff");
                _txtDrawPercent.color = UIColor.SecondaryDark;
                break;
            // Only the deleted state leaves the percentage color unchanged, and codes outside 0 to
            // 4 change nothing at all.
            case 2: // Del
                _uiState.SetState("Deleted");
                break;
            case 3: // New
                _uiState.SetState("Added");
                _txtDrawPercent.color = UIColor.SecondaryDark;
                break;
            case 4: // Updated
                _uiState.SetState("Updated");
                _txtDrawPercent.color = UIColor.SecondaryDark;
                break;
        }
    }

    // by Inspector: UIEvent > Click
    public void ClickHappeningCard() {
    }


    // by Inspector > UIEvent > OnHover
    private void OnHover(bool isOver) {
        if (isOver) {
            CommonToolTip.Instance.Show(_txtTitle.text, this.transform.position);
        }
        else {
            CommonToolTip.Instance.Hide();
        }
    }
}
