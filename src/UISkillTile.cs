using UnityEngine;

/// <summary>
/// Screen button over one skill tile slot of the stage map. Clicking it sets the selected move
/// skill on the slot; its delete button cancels the skill reserved there. It follows the slot on
/// screen.
/// </summary>
public class UISkillTile : MonoBehaviour
{
    [SerializeField] private UIButton _btnSlot;
    [SerializeField] private UIButton _btnDelete;
    [SerializeField] private UIKeyNavigationOnDeleteBtn _btnDeleteNavigation;

    private SkillInfoTile _refInfoTile;
    private Transform _refSlot;
    private bool _isActivated;

    /// <summary> Key navigation of the delete button, linked to the reserved skill's card. </summary>
    public UIKeyNavigationOnDeleteBtn BtnDeleteNavigation => _btnDeleteNavigation;
    public bool IsActivated => _isActivated;
    /// <summary> What takes the gamepad focus. </summary>
    public GameObject SlotObject => _btnSlot.gameObject;

    /// <summary>
    /// Binds the button to a skill tile's slot (its SkillInfoType object).
    /// </summary>
    public void Init(SkillInfoTile infoTile, SkillInfoType slot)
    {
        _refInfoTile = infoTile;
        _refSlot = slot.transform;

        EventDelegate.Set(_btnSlot.onClick, () => _refInfoTile.SlotClick());
        EventDelegate.Set(_btnDelete.onClick, () => _refInfoTile.TryToCancelReserving());

        slot.BindSkillButton(this);
        Deactivate();
        ShowDeleteButton(false);
    }

    public void Activate()
    {
        _isActivated = true;
        _btnSlot.isEnabled = true;
    }

    public void Deactivate()
    {
        _isActivated = false;
        _btnSlot.isEnabled = false;
    }

    public void ShowDeleteButton(bool isShow)
    {
        _btnDelete.gameObject.SetActive(isShow);
    }

    public void SetDeleteBtnAsHoveredObj()
    {
        if (_btnDelete.gameObject.activeInHierarchy)
        {
            UICamera.hoveredObject = _btnDelete.gameObject;
        }
    }

    /// <summary> The slot button's hover, as NGUI sends it. </summary>
    private void OnHover(bool isOver)
    {
        if (_isActivated) _refInfoTile?.SlotHoverInOrOut(isOver);
    }

    private void LateUpdate()
    {
        if (_refSlot == null) return;

        Camera worldCamera = Camera.main;
        Camera uiCamera = UICamera.mainCamera;
        if (worldCamera == null || uiCamera == null) return;

        Vector3 pos = uiCamera.ViewportToWorldPoint(worldCamera.WorldToViewportPoint(_refSlot.position));
        transform.position = new Vector3(pos.x, pos.y, transform.position.z);
    }
}
