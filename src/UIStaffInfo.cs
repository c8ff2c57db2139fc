using UnityEngine;

/// <summary>
/// The staff panel: one slot per staff worker (SARA, BUTTER, BAMI, MAY, in that order) with its
/// action points and state, and a lock cover while the staff can't act.
/// </summary>
public class UIStaffInfo : MonoBehaviour
{
    [SerializeField] private GameObject[] _slots;
    [SerializeField] private UILabel[] _labelAPs;
    [SerializeField] private UISprite[] _imgFaces;
    [SerializeField] private UIGrid _gridSlots;
    [SerializeField] private GameObject _objLocked;

    private bool[] _hasWorker;

    public void SetWorker(WorkerType type, WorkerState state, int curAP)
    {
        int index = (int)type - (int)WorkerType.SARA;
        if (_hasWorker == null) _hasWorker = new bool[_slots.Length];
        _hasWorker[index] = true;

        _labelAPs[index].text = curAP.ToString();
        // A staff that is picked, reserved or at work is greyed out until it is free again.
        _imgFaces[index].alpha = (state == WorkerState.NORMAL && curAP > 0) ? 1f : 0.5f;
    }

    /// <summary>
    /// Shows the slots of the staff set so far and lays them out.
    /// </summary>
    public void InitUIStaffInfo()
    {
        for (int i = 0; i < _slots.Length; i++)
        {
            _slots[i].SetActive(_hasWorker != null && _hasWorker[i]);
        }
        _gridSlots.Reposition();
    }

    public void SetLocked(bool isLocked)
    {
        _objLocked.SetActive(isLocked);
    }
}
