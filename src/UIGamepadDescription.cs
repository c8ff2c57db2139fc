using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gamepad button hints, grouped by situation; one group shows at a time.
/// </summary>
public class UIGamepadDescription : MonoBehaviour
{
    [SerializeField] private List<GameObject> _descListGroups = new List<GameObject>();

    /// <summary>
    /// Shows the group at index and hides the others; -1 hides them all.
    /// </summary>
    public void SetDescListGroup(int index)
    {
        for (int i = 0; i < _descListGroups.Count; i++)
        {
            if (_descListGroups[i] != null) _descListGroups[i].SetActive(i == index);
        }
    }
}
