/*
 * Stores itself as the static instance on Awake, hides the inherited skip button, and reports its
 * view type.
 */
using UnityEngine;

public class Theme04PrologueView : PrologueViewBase
{
    private static Theme04PrologueView _instance;

    public static Theme04PrologueView Instance => _instance;
    public override ViewType ViewType => ViewType.Theme04PrologueView;

    private void Awake()
    {
        _instance = this;
        _buttonSkip.gameObject.SetActive(false);
    }
}
