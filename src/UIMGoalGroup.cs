/*
 * Wraps the sticker list and the item list of monthly goals. Init fills both lists, Show and Hide
 * toggle both along with this object, and while it is enabled the UI Navigate input scrolls the
 * item list.
 */
using UnityEngine;
using UnityEngine.InputSystem;

///<summary>
/// UIMGoalItem을 생성하고 있는 상위 그룹을 제어하는 중간 클래스
///</summary>
public class UIMGoalGroup : MonoBehaviour
{
    [SerializeField]
    private UIMGoalStickerList _uIMGoalStickerList;
    [SerializeField]
    private UIMGoalItemList _uIMGoalItemList;

    [SerializeField] private UIScrollView _itemListScrollView;

    public bool scrollActive = true;

    public void Init()
    {
        _uIMGoalStickerList.InitMGoalStickerList();
        _uIMGoalItemList.InitMGoalItemList();
    }

    public void ShowGroup()
    {
        gameObject.SetActive(true);

        _uIMGoalStickerList.gameObject.SetActive(true);
        _uIMGoalItemList.gameObject.SetActive(true);
    }
    public void HideGroup()
    {
        gameObject.SetActive(false);

        _uIMGoalStickerList.gameObject.SetActive(false);
        _uIMGoalItemList.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        //스크롤 위치 초기화
        _itemListScrollView.SetDragAmount(0f,0f,false);
    }

    void Update()
    {
        if (scrollActive == false)
            return;

        var inputActions = Managers.Instance.GetComponent<PlayerInput>().actions;
        var inputData = inputActions.FindActionMap("UI").FindAction("Navigate").ReadValue<Vector2>();

        // A 0.1 dead zone ignores small stick drift; above it, the item list scrolls by y times
        // 0.1 every frame, so holding fully up scrolls 0.1 per frame.
        if (inputData.magnitude > 0.1f)
        {
            _itemListScrollView.Scroll(inputData.y * 0.1f);
        }
    }

}
