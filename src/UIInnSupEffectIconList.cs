using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Icons of the support effects on the inn, one per effect in InnManagerOnStage.SupFXsOnInn.
/// </summary>
public class UIInnSupEffectIconList : MonoBehaviour
{
    [SerializeField] private UIGrid _gridIcons;
    /// <summary> Icon slots; more are cloned from the first when the inn has more effects. </summary>
    [SerializeField] private List<UIInnSupEffectIcon> _icons = new List<UIInnSupEffectIcon>();

    public void SetSupEffectIcons()
    {
        List<SupportEffect> supEffects = InnManagerOnStage.Instance.SupFXsOnInn;
        while (_icons.Count < supEffects.Count && _icons.Count > 0)
        {
            _icons.Add(Instantiate(_icons[0], _gridIcons.transform));
        }

        for (int i = 0; i < _icons.Count; i++)
        {
            if (i < supEffects.Count)
            {
                // An effect without an icon hides its slot.
                _icons[i].SetEffectState(supEffects[i]);
            }
            else
            {
                _icons[i].gameObject.SetActive(false);
            }
        }
        _gridIcons.Reposition();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
