/*
 * Each time this object is enabled, waits the delay and then sets the target's active state;
 * deactivating this object first stops the pending wait.
 */
using System.Collections;
using UnityEngine;

public class TargetSetActive : MonoBehaviour
{
    public GameObject tweenTarget;
    public bool setActive;
    public float delay;
    
    private void OnEnable()
    {
        StartCoroutine(SetActiveOnDelay(delay));
    }

    IEnumerator SetActiveOnDelay(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        
        if (tweenTarget != null)
        {
            tweenTarget.SetActive(setActive);
        }
    }
}
