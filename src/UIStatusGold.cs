/*
 * Shows a gold amount on a label and plays a gain effect with a floating delta label. Gains that
 * arrive while the delta label is still visible are added into one figure.
 */
using System;
using System.Numerics;
using UnityEngine;

public class UIStatusGold : MonoBehaviour
{
    [SerializeField] private UILabel _goldText;
    [SerializeField] private UILabel _varGoldText;
    [SerializeField] private GameObject _GoldUIEffect;

    public void Set(int gold, bool isDirectly = true)
    {
        if (isDirectly)
        {
            _goldText.text = gold.ToString();
        }
        else
        {
            // Animates the label toward the new value over 0.2 seconds instead of setting it at
            // once.
            StartCoroutine(TextEffect.StartChangeValue(_goldText, 0.2f, gold));
        }
    }

    public void PlayGoldEffect(int varIncrease)
    {
        // Deactivating first makes the reactivation restart the effect even if it is still
        // playing.
        if (_GoldUIEffect.activeSelf)
        {
            _GoldUIEffect.SetActive(false);
        }
        _GoldUIEffect.SetActive(true);
        
        if (_varGoldText.gameObject.activeSelf)
        {
            // Adds in the delta still on screen. For example, if +5 is showing and 3 more arrives,
            // the label shows +8. The signed text is parsed back into a number.
            varIncrease += Convert.ToInt32(_varGoldText.text);
            _varGoldText.gameObject.SetActive(false);
        }
        
        _varGoldText.text = TextEffect.AddPlusSign(varIncrease);
        _varGoldText.gameObject.SetActive(true);
        var tween = _varGoldText.GetComponent<TweenAlpha>();
        if (tween != null)
        {
            tween.SetOnFinished(() =>
            {
                _varGoldText.gameObject.SetActive(false);
            });
        }
    }
}
