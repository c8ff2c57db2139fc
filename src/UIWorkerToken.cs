using UnityEngine;

/// <summary>
/// One wispie icon of the wisp panel. Its look follows the WorkerState: one object per state, by
/// the state's value.
/// </summary>
public class UIWorkerToken : MonoBehaviour
{
    [SerializeField] private GameObject[] _stateObjs;

    public void SetWispState(WorkerState state)
    {
        gameObject.SetActive(true);
        for (int i = 0; i < _stateObjs.Length; i++)
        {
            _stateObjs[i].SetActive(i == (int)state);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
