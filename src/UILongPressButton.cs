using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A button that acts only once it has been held for a while: callers report the press each
/// frame with StartPress and its end with StopPress, the gauge fills meanwhile, and onLongPress
/// runs when it is full. Holding on after that does not repeat it until the press stops.
/// </summary>
public class UILongPressButton : MonoBehaviour
{
    [SerializeField] private float _pressDuration = 1f;
    [SerializeField] private UIBasicSprite _gauge;

    public List<EventDelegate> onLongPress = new List<EventDelegate>();

    private bool _isPressing;
    private bool _isDone;
    private float _pressTime;

    /// <summary>
    /// Shows the button; with isFilling false it only shows it (any key in a prologue reveals the
    /// skip button without skipping).
    /// </summary>
    public void StartPress(bool isFilling = true)
    {
        if (!gameObject.activeSelf) gameObject.SetActive(true);
        if (isFilling) _isPressing = true;
    }

    public void StopPress()
    {
        _isPressing = false;
        _isDone = false;
        SetPressTime(0f);
    }

    /// <summary>
    /// Back to an empty gauge with no press under way.
    /// </summary>
    public void Reset()
    {
        StopPress();
    }

    private void Update()
    {
        if (!_isPressing || _isDone) return;

        SetPressTime(_pressTime + Time.unscaledDeltaTime);
        if (_pressTime >= _pressDuration)
        {
            _isDone = true;
            EventDelegate.Execute(onLongPress);
        }
    }

    private void SetPressTime(float time)
    {
        _pressTime = time;
        if (_gauge != null)
            _gauge.fillAmount = _pressDuration > 0f ? _pressTime / _pressDuration : 1f;
    }
}
