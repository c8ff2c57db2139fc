/*
 * Stores itself as the static instance on Awake, hides the inherited skip button, and reports its
 * view type.
 */
using UnityEngine;

public class Theme05PrologueView : PrologueViewBase
{
    private static Theme05PrologueView _instance;

    public static Theme05PrologueView Instance => _instance;
    public override ViewType ViewType => ViewType.Theme05PrologueView;

    private void Awake()
    {
        _instance = this;
        _buttonSkip.gameObject.SetActive(false);
    }
}
