/*
 * Stores itself as the static instance on Awake, hides the inherited skip button, and reports its
 * view type.
 */
using UnityEngine;

public class Theme02PrologueView : PrologueViewBase
{
    private static Theme02PrologueView _instance;

    public static Theme02PrologueView Instance => _instance;
    public override ViewType ViewType => ViewType.Theme02PrologueView;

    private void Awake()
    {
        _instance = this;
        _buttonSkip.gameObject.SetActive(false);
    }
}
