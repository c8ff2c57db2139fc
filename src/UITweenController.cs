/*
 * Plays one of two transition objects and runs a callback once that object deactivates itself.
 * Awake hides all targets. EnterSkillMode shows element 1 and QuitSkillMode shows element 0, then
 * a coroutine polls every 0.02 seconds until that object is inactive, clears the mode flag and
 * invokes the callback.
 */
using System;
using UnityEngine;

public class UITweenController : MonoBehaviour
{
    public GameObject[] targetObjects;

    private bool _InEnterSkillMode;
    private bool _InQuitSkillMode;
    private Action _callback;

    private void Awake()
    {
        foreach (var targetObject in targetObjects)
        {
            targetObject.SetActive(false);
        }
    }

    public void EnterSkillMode(Action callback = null)
    {
        // A call made while another is waiting replaces the stored callback, and whichever wait
        // ends first runs and clears it.
        _callback = callback;
        targetObjects[1].SetActive(true);
        _InEnterSkillMode = true;
        StartCoroutine(CheckShowing());
    }

    public void QuitSkillMode(Action callback = null)
    {
        _callback = callback;
        targetObjects[0].SetActive(true);
        _InQuitSkillMode = true;
        StartCoroutine(CheckShowing());
    }

    private void DoCallback()
    {
        _callback?.Invoke();
        _callback = null;
    }

    private System.Collections.IEnumerator CheckShowing()
    {
        // Enter is tested first, so with both flags set this coroutine waits on element 1.
        if (_InEnterSkillMode)
        {
            while (targetObjects[1].activeSelf)
            {
                yield return new WaitForSeconds(0.02f);
            }

            _InEnterSkillMode = false;
            DoCallback();
        }
        else if (_InQuitSkillMode)
        {
            while (targetObjects[0].activeSelf)
            {
                yield return new WaitForSeconds(0.02f);
            }

            _InQuitSkillMode = false;
            DoCallback();
        }
    }
}
