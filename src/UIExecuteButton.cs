using System;
using UnityEngine;

/// <summary>
/// The stage's execute button. Its look follows UIExecuteBtnState (one object per state, by the
/// state's value); OTHERS locks it until a phase state is set again.
/// </summary>
public class UIExecuteButton : MonoBehaviour
{
    [SerializeField] private UIButton _button;
    [SerializeField] private GameObject[] _stateObjs;

    public bool IsEnabled => _button.isEnabled;

    public void InitBtnAction(Action action)
    {
        EventDelegate.Set(_button.onClick, () => action?.Invoke());
    }

    public void SetState(UIExecuteBtnState state)
    {
        for (int i = 0; i < _stateObjs.Length; i++)
        {
            _stateObjs[i].SetActive(i == (int)state);
        }

        // ACTIVE only highlights; the enabled state is kept.
        if (state != UIExecuteBtnState.ACTIVE)
        {
            _button.isEnabled = state != UIExecuteBtnState.OTHERS;
        }
    }

    public void EnableButton(bool isEnable)
    {
        _button.isEnabled = isEnable;
    }
}
