using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Attic dialogue balloon: types the comment out letter by letter under the speaker's name. While
/// it types, the attic dialogue does not move on.
/// </summary>
public class UIDiagCommentBalloon : MonoBehaviour
{
    [SerializeField] private UILabel _labelComment;
    [SerializeField] private UILabel _labelActorName;
    [SerializeField] private float _timePerLetter = 0.02f;

    /// <summary>
    /// Runs when the typing stops, for example to end the speaker's talk animation.
    /// </summary>
    public Action OnStopAction;

    public void DrawText(string comment)
    {
        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(TypeText(comment));
    }

    private IEnumerator TypeText(string comment)
    {
        UIAtticDialogue.Instance.OnStartTextAnimating();
        for (int i = 1; i <= comment.Length; i++)
        {
            _labelComment.text = comment.Substring(0, i);
            yield return new WaitForSeconds(_timePerLetter);
        }
        UIAtticDialogue.Instance.OnFinishTextAnimating();
    }

    public void SetActorName(string actorName)
    {
        _labelActorName.text = actorName;
    }

    public void OnStop()
    {
        OnStopAction?.Invoke();
    }

    public void Hide()
    {
        StopAllCoroutines();
        gameObject.SetActive(false);
    }
}
