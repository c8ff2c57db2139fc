/*
 * Shows one signed daily income value. SetLabelIncome writes it with a plus sign, fully opaque,
 * and replays the tween only when the text changes. HideIncome shows a dash at 0.6 alpha.
 */
using UnityEngine;

public class UICampStatusIncome : MonoBehaviour
{
    [SerializeField] private UILabel _labelIncome;
    [SerializeField] private UISprite _imgRefresh;

    public void SetLabelIncome(float fIncome)
    {
        // If the formatted text is unchanged, the tween is not restarted.
        if (TextEffect.AddPlusSign(fIncome) != _labelIncome.text)
        {
            TweenRestartOnEnable tween = GetComponent<TweenRestartOnEnable>();
            if (tween != null)
            {
                tween.Play(true);
            }
            
            _labelIncome.text = TextEffect.AddPlusSign(fIncome);
            GetComponent<UIWidget>().alpha = 1f;
        }
    }

    public void HideIncome()
    {
        _labelIncome.text = "-";
        GetComponent<UIWidget>().alpha = 0.6f;
    }
}
