using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Switches a UI element between named visual states ("Normal", "Disabled", "Locked"...): the
/// objects of the chosen state are turned on and those of every other state off.
/// </summary>
public class UIStateControl : MonoBehaviour
{
    [Serializable]
    public class State
    {
        public string name;
        public GameObject[] targets = new GameObject[0];
    }

    [SerializeField] private List<State> _states = new List<State>();

    /// <summary>
    /// An unknown name leaves every state off and is logged.
    /// </summary>
    public void SetState(string stateName)
    {
        State chosen = _states.Find(x => x.name == stateName);
        if (chosen == null)
        {
            Debug.LogWarning($"{name}: no UI state named {stateName}");
        }

        // Off first, so objects shared by two states end up on.
        foreach (State state in _states)
        {
            if (state != chosen) SetTargetsActive(state, false);
        }
        if (chosen != null) SetTargetsActive(chosen, true);
    }

    public void SetInactiveAll()
    {
        foreach (State state in _states)
        {
            SetTargetsActive(state, false);
        }
    }

    private static void SetTargetsActive(State state, bool isActive)
    {
        foreach (GameObject target in state.targets)
        {
            if (target != null) target.SetActive(isActive);
        }
    }
}
