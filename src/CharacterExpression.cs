/*
 * Shows one expression object for each expression type, mirrored horizontally for any camp other
 * than allies. On finish it runs the stored callback once, hides every expression and despawns
 * itself.
 */
using System;
using UnityEngine;
public class CharacterExpression : MonoBehaviour
{ 
    public void Play(CharExpressionType expType, CampType camp, System.Action callback)
    {
        // A type past the end of the array shows nothing, but its callback is still stored.
        if ((int)expType < _expressionList.Length)
        {
            _expressionList[(int)expType].transform.localScale = new Vector3(camp == CampType.ALLIES ? 1 : -1, 1, 1);
            _expressionList[(int)expType].SetActive(true);
        }

        _callbackFinish = callback;
    }

    public void OnFinished()
    {
        _callbackFinish?.Invoke();
        _callbackFinish = null;

        gameObject.SetActive(false);
        foreach (GameObject expression in _expressionList)
            expression.SetActive(false);

        UILoader.Despawn(transform);
    }

    #region privates
    [SerializeField] GameObject[] _expressionList;
    private System.Action _callbackFinish;
    #endregion
}
