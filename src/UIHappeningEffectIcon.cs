using UnityEngine;

public class UIHappeningEffectIcon : MonoBehaviour
{
    [SerializeField]
    private UISprite _effectIcon;

    [SerializeField]
    private UILabel _effectText;

    [SerializeField]
    private GameObject _turnDurationObj;

    [SerializeField]
    private UILabel _turnDuration;

    private string _effectDescForToolTip;

    // 문제 스킬 아이콘 초기화
    // [0] : 아이콘 스프라이트
    // [1] : 피버 수치 텍스트
    // [2] : 국면 지속 턴 수치 텍스트
    // [3] : 툴팁 텍스트
    public void SetHappeningEffectIcon(string[] effectIconInfo)
    {
        // 아이콘 스프라이트 일치 시키기
        _effectIcon.spriteName = effectIconInfo[0];
        // 피버 수치 텍스트 보이게 하기
        _effectText.text = effectIconInfo[1];

        // 색상을 현재 불안 감소/증가 여부에 따라 맞추도록 세팅
        if (effectIconInfo[0] != null && effectIconInfo[0].Contains("h_doubt_increase_"))
        {
            _effectText.color = UIColor.Red;
        }
        else if (effectIconInfo[0] != null && effectIconInfo[0].Contains("h_doubt_decrease_"))
        {
            _effectText.color = UIColor.DarkBlue;
        }
        else
        {
            _effectText.color = UIColor.DarkBrown;
        }

        // 국면 지속 턴 아이콘 + 텍스트 수치 조정 (0이 아니면 강제로 보이게)
        int.TryParse(effectIconInfo[2], out int turnDuration);

        if (turnDuration != 0)
        {
            _turnDurationObj.SetActive(true);
            _turnDuration.text = turnDuration.ToString();
        }
        else
        {
            _turnDurationObj.SetActive(false);
        }
        
        _effectDescForToolTip = effectIconInfo[3];
    }

    public void SetDimmed(bool isDimmed)
    {
        _effectIcon.alpha = isDimmed ? 0.4f : 1f;
    }

    public void OnHover(bool isOver)
    {
        // Hovering an icon with no tooltip text hides any shown tooltip instead.
        if (isOver && !string.IsNullOrEmpty(_effectDescForToolTip))
        {
            CommonToolTip.Instance.Show(_effectDescForToolTip, gameObject.transform.position);
        }
        else
        {
            CommonToolTip.Instance.Hide();
        }
    }
}
