using System.Collections;
using UnityEngine;

/// <summary>
/// Expression mark of one attic comment type. It shows for a fixed time, holding the dialogue
/// until then.
/// </summary>
public class UIDiagCommentExpression : MonoBehaviour
{
    [SerializeField] private AtticCommentType _expressionType;
    [SerializeField] private float _showTime = 1f;

    public AtticCommentType ExpressionType => _expressionType;

    public void Show()
    {
        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(WaitShowTime());
    }

    private IEnumerator WaitShowTime()
    {
        yield return new WaitForSeconds(_showTime);
        // The dialogue is released before hiding, because hiding stops this coroutine.
        UIAtticDialogue.Instance.SetAnimatingState(false);
        gameObject.SetActive(false);
    }
}
