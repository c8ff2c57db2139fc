/*
 * Makes one filled sprite's fill amount tween toward another's whenever they differ, running at
 * most one tween at a time.
 */
using UnityEngine;

public class FollowGaugeBar : MonoBehaviour
{
    [SerializeField] private float _duration = 0.4f;

    /// <summary>
    /// Source bar whose fill amount is copied; nothing happens unless it uses the Filled sprite
    /// type.
    /// </summary>
    [SerializeField] private UISprite _followGaugeBar;
    [SerializeField] private UISprite _thisGaugeBar;

    /// <summary>
    /// True while a tween runs, so Update starts no overlapping tween; changes made during a tween
    /// are picked up after it ends.
    /// </summary>
    private bool _isChanging;

    private TweenFill _twF;
    private void Update()
    {
        if (_followGaugeBar.type != UIBasicSprite.Type.Filled)
            return;
        if (_followGaugeBar.fillAmount == _thisGaugeBar.fillAmount)
            return;

        if (!_isChanging)
            OnChanged();
    }

    private void OnChanged()
    {
        _isChanging = true;
        // The target is the source fill at this moment.
        var t = TweenFill.Begin(_thisGaugeBar.gameObject, _duration, _followGaugeBar.fillAmount);
        t.SetOnFinished(() => { _isChanging = false; });
    }
}
