using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one ArrivalIndicator per stage character. Indicators whose character is gone are reused
/// for the next spawn.
/// </summary>
public class ArrivalIndicatorManager : MonoBehaviour
{
    private static ArrivalIndicatorManager _instance;
    public static ArrivalIndicatorManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ArrivalIndicatorManager>();
            }
            return _instance;
        }
    }

    [SerializeField] private ArrivalIndicator _indicatorPrefab;

    private readonly List<ArrivalIndicator> _indicators = new List<ArrivalIndicator>();

    public void Spawn(CharacterInStage character)
    {
        // An indicator without a target is free: its character died, left or was never set.
        ArrivalIndicator indicator = _indicators.Find(x => x != null && !x.isActive);
        if (indicator == null)
        {
            indicator = Instantiate(_indicatorPrefab, transform);
            _indicators.Add(indicator);
        }

        indicator.Attach(character);
    }

    /// <summary>
    /// The indicator attached to the character, or null.
    /// </summary>
    public ArrivalIndicator Find(CharacterInStage target)
    {
        return _indicators.Find(x => x != null && x.Target == target);
    }

    public void HideAllIndicator()
    {
        foreach (ArrivalIndicator indicator in _indicators)
        {
            if (indicator != null && indicator.gameObject.activeSelf)
            {
                indicator.Hide();
            }
        }
    }
}
