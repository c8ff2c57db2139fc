using System;
using UnityEngine;

/// <summary>
/// A stage HUD button that opens the stage menu on its tab.
/// </summary>
public class UIStageMenuBtn : MonoBehaviour
{
    [SerializeField] private StageMenuTab _menuTab;
    [SerializeField] private UIButton _button;

    public void InitBtn(Action<StageMenuTab> callback)
    {
        EventDelegate.Set(_button.onClick, () => callback?.Invoke(_menuTab));
    }

    public void EnableButton(bool isEnable)
    {
        _button.isEnabled = isEnable;
    }
}
