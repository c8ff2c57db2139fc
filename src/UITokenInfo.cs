using UnityEngine;

/// <summary>
/// The tokens held on the stage, by mountain, seaside and both camps, with the last gain popping
/// up beside its camp.
/// </summary>
public class UITokenInfo : MonoBehaviour
{
    [SerializeField] private UILabel _labelTokenMou;
    [SerializeField] private UILabel _labelTokenSea;
    [SerializeField] private UILabel _labelTokenAll;
    [SerializeField] private UILabel _labelGained;
    [SerializeField] private TweenAlpha _tweenGained;

    public void ShowTokenInfos(int value, CampType camp)
    {
        _labelTokenMou.text = InnManagerOnStage.Instance.CurTokenMou.ToString();
        _labelTokenSea.text = InnManagerOnStage.Instance.CurTokenSea.ToString();
        _labelTokenAll.text = InnManagerOnStage.Instance.CurTokenAll.ToString();

        UILabel campLabel = camp == CampType.MOUNTAIN ? _labelTokenMou
                          : camp == CampType.SEASIDE ? _labelTokenSea : _labelTokenAll;
        _labelGained.transform.position = campLabel.transform.position;
        _labelGained.text = TextEffect.AddPlusSign(value);
        _labelGained.gameObject.SetActive(true);

        _tweenGained.ResetToBeginning();
        _tweenGained.PlayForward();
    }
}
