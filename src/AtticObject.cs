using UnityEngine;

/// <summary>
/// Something in an attic room Sara can interact with. It takes the focus while Sara stands within
/// its reach, and its action walks her there first when she is farther away.
/// </summary>
public class AtticObject : MonoBehaviour
{
    [SerializeField] private AtticObjectType _objectType;
    [SerializeField] private string _atticDiagName;
    [SerializeField] private Transform _balloonPos;
    [SerializeField] private GameObject _objFocused;
    [SerializeField] private float _reachX = 1f;

    public AtticAnimController animController;
    /// <summary>
    /// Bubble indicator over this object, set when the room's indicators are placed.
    /// </summary>
    public UIAtticIndicator speechBubbleUI;

    private bool _isFocusedByCollision;

    public AtticObjectType ObjectType => _objectType;
    public string AtticDiagName => _atticDiagName;

    private bool IsSaraInReach => Mathf.Abs(InnAtticManager.Instance.Sara.transform.position.x - transform.position.x) <= _reachX;

    public Vector3 GetBalloonPosition()
    {
        return _balloonPos.position;
    }

    /// <summary>
    /// Sara coming into reach focuses the object, and leaving it unfocuses it.
    /// </summary>
    private void Update()
    {
        if (InnAtticManager.Instance == null)
            return;

        bool isInReach = IsSaraInReach;
        if (isInReach && !_isFocusedByCollision)
            InnAtticManager.Instance.FocusObjectByCollision(this);
        else if (!isInReach && _isFocusedByCollision)
            InnAtticManager.Instance.UnfocusObject();
    }

    public void OnFocus(bool isByCollision)
    {
        if (isByCollision)
            _isFocusedByCollision = true;

        _objFocused.SetActive(true);
        if (speechBubbleUI != null)
            speechBubbleUI.SetFocus(true);
    }

    public void OnUnfocus()
    {
        _isFocusedByCollision = false;
        _objFocused.SetActive(false);
        if (speechBubbleUI != null)
            speechBubbleUI.SetFocus(false);
    }

    public void PlayAction()
    {
        var atticManager = InnAtticManager.Instance;
        if (atticManager.IsSaraMoving || AtticDialogueManager.isActive)
            return;

        if (IsSaraInReach)
            atticManager.InteractWithObject(this);
        else
            atticManager.MoveSaraTo(transform.position, () => atticManager.InteractWithObject(this));
    }
}
