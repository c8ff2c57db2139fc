using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Scene separator between dialogue parts. It shows for a fixed time and then runs the callback, so
/// the dialogue waits for it.
/// </summary>
public class DialogueCommentSeparator : MonoBehaviour
{
    [SerializeField] private float _showTime = 1f;

    public void SetComment(Action callbackShown)
    {
        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(WaitShowTime(callbackShown));
    }

    private IEnumerator WaitShowTime(Action callbackShown)
    {
        yield return new WaitForSeconds(_showTime);
        callbackShown?.Invoke();
    }

    public void HideComment()
    {
        StopAllCoroutines();
        gameObject.SetActive(false);
    }
}
