
/// <summary>
/// Shows a remaining-turn number, activating the object and replaying its refresh tween from the
/// start on every update.
/// </summary>
public class UIRemainedTurnBase : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField]
    private UILabel _textTurn;
    [UnityEngine.SerializeField]
    private UITweener _refreshTween;
    
    public void SetTurn(int turn)
    {
        SetActive(true);
        _textTurn.text = turn.ToString();
        _refreshTween.ResetToBeginning();
        _refreshTween.PlayForward();
    }
    
    public void SetActive(bool isShow)
    {
        gameObject.SetActive(isShow);
    }
}
