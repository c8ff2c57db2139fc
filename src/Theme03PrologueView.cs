/*
 * Stores itself as the static instance on Awake, hides the inherited skip button, and reports its
 * view type.
 */
using UnityEngine;

public class Theme03PrologueView : PrologueViewBase
{
    private static Theme03PrologueView _instance;

    public static Theme03PrologueView Instance => _instance;
    public override ViewType ViewType => ViewType.Theme03PrologueView;

    private void Awake()
    {
        _instance = this;
        _buttonSkip.gameObject.SetActive(false);
    }
}
