/*
 * Fills the end-of-battle result panel. It reads the winning camp from BattleManager along with
 * that camp's doubt change, token reward and gold reward, and shows them in a grid whose
 * background is sized to fit. It then writes the survivor counts for each side and plays the
 * winner's Spine "appear" animation, switching to a looping "idle" when it ends. With no winner
 * the reward panel is hidden and the "_both" animations play.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

public class BattleScore : MonoBehaviour
{
    public UILabel humanSurvivorLabel;
    public UILabel humanDeathLabel;
    public UILabel pilgrimSurvivorLabel;
    public UILabel pilgrimDeathLabel;
    
    [SerializeField] private UILabel _resultTokenLabel;
    [SerializeField] private UISprite _resultTokenSprite;
    [SerializeField] private UILabel _resultGoldLabel;
    [SerializeField] private UISprite _resultGoldSprite;
    [SerializeField] private UISprite _resultBg;
    
    [SerializeField] private UIGrid _resultGrid;
    
    public SkeletonAnimation battleResultSkel;

    public UILabel resultDoubtLabel;
    public UISprite resultDoubtSprite;
    
    public void Init(int _numOfAdvSurvivor, int _advCount, int _numOfPilSurvivor, int _pilCount)
    {
        CampType winner = BattleManager.Instance.WinnerCamp;
        int doubtValue = 0;
        int tokenCount = 0;
        int goldCount = 0;
        string winnerCampStr = "";
        
        doubtValue = BattleManager.Instance.GetDoubtVar(winner, true);
        tokenCount = BattleManager.Instance.GetTokenCount(winner);
        goldCount = BattleManager.Instance.GetGoldTipForSup(winner);

        if (winner == CampType.NONE)
        {
            _resultBg.gameObject.SetActive(false);
        }
        else
        {
            resultDoubtSprite.gameObject.SetActive(true);
            // Only positive values get a "+" prefix, since negative numbers already print their
            // minus. Zero shows "0" and uses the decrease sprite and blue colour. For example, 3
            // with SEASIDE gives "+3", red, and "h_doubt_increase_s". Any winner other than
            // SEASIDE gets the "_f" suffix.
            resultDoubtLabel.text = (doubtValue > 0 ? "+" : "") + doubtValue.ToString();
            resultDoubtSprite.spriteName = "h_doubt" + (doubtValue > 0 ? "_increase" : "_decrease") + (winner == CampType.SEASIDE ? "_s" : "_f");
        
            // The icon is hidden when the count is zero, but the label text is still written.
            _resultTokenSprite.gameObject.SetActive(tokenCount != 0);
            _resultTokenLabel.text = tokenCount.ToString();
            _resultTokenSprite.spriteName = DICommonResourceNames.GetSpriteName_TokenIcon((int)winner);
            
            _resultGoldSprite.gameObject.SetActive(goldCount != 0);
            _resultGoldLabel.text = goldCount.ToString();
            
            // The width is the grid's child count times the cell width plus a 40-unit margin. For
            // example, 3 children with a cell width of 100 give 340.
            _resultBg.width = (int)(_resultGrid.GetChildList().Count * _resultGrid.cellWidth) + 40;
            
            _resultBg.gameObject.SetActive(true);
            
            // This re-lays out the grid after the token and gold icons may have been switched on
            // or off.
            _resultGrid.Reposition();

            if (doubtValue > 0)
            {
                resultDoubtLabel.color = UIColor.Red;
            }
            else
            {
                resultDoubtLabel.color = UIColor.Blue;
            }
        }
        
        // 인간 사망자
        humanSurvivorLabel.text = _numOfAdvSurvivor.ToString();
        humanDeathLabel.text = "/ " + _advCount.ToString();

        // 순례자 사망자
        pilgrimSurvivorLabel.text = _numOfPilSurvivor.ToString();
        pilgrimDeathLabel.text = "/ " + _pilCount.ToString();
        
        // Any winner other than NONE or SEASIDE falls to "_forest", so the suffix always names an
        // existing animation variant.
        if (winner == CampType.NONE) {
            winnerCampStr = "_both";
        } else if (winner == CampType.SEASIDE) {
            winnerCampStr = "_seaside";
        } else {
            winnerCampStr = "_forest";
        }
        
        TrackEntry trackEntry = battleResultSkel.state.SetAnimation(0, "appear" + winnerCampStr, false);
        // This applies the new animation's first pose immediately instead of waiting for the next
        // frame's update.
        battleResultSkel.Update(0);
        // Complete fires when the non-looping appear clip ends. The handler is attached to this
        // track entry only, so it runs once and then switches to the looping idle clip.
        trackEntry.Complete += delegate
        {
            battleResultSkel.state.SetAnimation(0, "idle" + winnerCampStr, true);
        };
    }
}
