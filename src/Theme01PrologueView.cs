/*
 * Stores itself as the static instance on Awake, hides the inherited skip button, and reports its
 * view type.
 */
using UnityEngine;

public class Theme01PrologueView : PrologueViewBase
{
    private static Theme01PrologueView _instance;

    public static Theme01PrologueView Instance => _instance;
    public override ViewType ViewType => ViewType.Theme01PrologueView;

    private void Awake()
    {
        _instance = this;
        _buttonSkip.gameObject.SetActive(false);
    }
}
