/*
 * Draws one monthly goal row. The goal's UI state chooses the row's state icon, strike-through and
 * title color, and the title is shrunk to fit a width cached from the prefab. An OR group can
 * shift the row into an indented layout. Start or the first InitMGoalItem, whichever runs first,
 * caches the original title width and check group position once, before any text change can alter
 * them.
 */
using UnityEngine;

///<summary>
/// Item_MGoal 오브젝트의 구성을 담당한다.
///</summary>
public class UIMGoalItem : MonoBehaviour
{
    [SerializeField] private UILabel _label_MGoalTitle;
    [SerializeField] private UISprite _imgState;
    [SerializeField] private UISprite _imgStrikeThrough;
    [SerializeField] private UISprite _tableLine;
    [SerializeField] private GameObject _leftCheckGroup;
    /// <summary>
    /// Set once the originals are cached, so later resizing never overwrites them.
    /// </summary>
    protected private bool m_start = false;
    protected private float max_width;
    protected private Vector3 origin_checkGroupOfPosition = Vector3.zero;

    [SerializeField] protected UIScrollView refScrollView;

    private void Start()
    {
        if (!m_start)
            GetOriginValues();
    }

    /// <summary>
    /// This must run before the title is first resized, because it records the prefab width as the
    /// fit limit.
    /// </summary>
    protected private void GetOriginValues()
    {
        max_width = _label_MGoalTitle.width;
        origin_checkGroupOfPosition = _leftCheckGroup.transform.localPosition;
        m_start = true;
    }


    public virtual void InitMGoalItem(MonthlyGoal refMonGoal)
    {
        //현재 몬슬러의 상태를 불러온다.
        UIMgState refUIState = refMonGoal.CurUImGoalState;

        // Init can run on an item whose Start has not run yet, so the originals are cached here as
        // well.
        if (!m_start) GetOriginValues();

        //색상 테이블
        Color baseColor = UIColor.Brown600;

        //상태에 따른 색상 변환
        _imgState.gameObject.SetActive(false);
        _imgStrikeThrough.gameObject.SetActive(false);
        // Unlisted states keep the Brown600 color and show no icon. SECRET and FAIL_ING show no
        // icon either, and the two finished-success states add the strike-through.
        switch (refUIState)
        {
            case UIMgState.ALWAYS:
                {
                    baseColor = UIColor.Brown600;
                    _imgState.gameObject.SetActive(true);
                    _imgState.spriteName = "icon_goal_always";
                }
                break;

            case UIMgState.SUCCESSED:
                {
                    baseColor = UIColor.Brown300;
                    _imgState.gameObject.SetActive(true);
                    _imgState.spriteName = "icon_goal_success";
                    _imgStrikeThrough.gameObject.SetActive(true);
                }
                break;
            case UIMgState.SUCCESS_SOON:
                {
                    baseColor = UIColor.Brown300;
                    _imgState.gameObject.SetActive(true);
                    _imgState.spriteName = "icon_goal_success";
                    _imgStrikeThrough.gameObject.SetActive(true);
                }
                break;

            case UIMgState.SUCCESS_ING:
                {
                    baseColor = UIColor.Safe500;
                    _imgState.gameObject.SetActive(true);
                    _imgState.spriteName = "icon_goal_success_ing";
                }
                break;

            case UIMgState.SECRET:
                {
                    baseColor = UIColor.Brown600;
                }
                break;

            case UIMgState.FAIL_ING:
                {
                    baseColor = UIColor.Brown600;
                }
                break;
            case UIMgState.FAIL_SOON:
                {
                    baseColor = UIColor.Brown300;
                    _imgState.gameObject.SetActive(true);
                    _imgState.spriteName = "icon_goal_failed";
                }
                break;

            case UIMgState.FAILED:
                {
                    baseColor = UIColor.Brown300;
                    _imgState.gameObject.SetActive(true);
                    _imgState.spriteName = "icon_goal_failed";
                }
                break;
        }

        //상태와 문장이 변경되지 않았다면 실행하지 않는다.
        if (_label_MGoalTitle.text != refMonGoal.L10N_Desc)
        {
            // The label first grows to fit the new text. If it ends up wider than the cached
            // width, it switches to shrink mode and is clamped, so a 460-wide title with a 400
            // limit is drawn in a 400-wide label with smaller text. The color is written only
            // together with new text.
            _label_MGoalTitle.overflowMethod = UILabel.Overflow.ResizeFreely;
            _label_MGoalTitle.color = baseColor;
            _label_MGoalTitle.text = refMonGoal.L10N_Desc;
            if (max_width < _label_MGoalTitle.width)
            {
                _label_MGoalTitle.overflowMethod = UILabel.Overflow.ShrinkContent;
                _label_MGoalTitle.width = (int)max_width;
            }
        }

        // Restores the full line opacity that SetOrGroup may have dimmed.
        _tableLine.alpha = 0.8f;

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Positions are set from the cached origin, so repeated calls do not add up. The origin must
    /// already be cached, or the offset is measured from zero.
    /// </summary>
    public void SetOrGroup(bool isActive, bool start = true)
    {
        if (isActive)
        {
            _leftCheckGroup.transform.localPosition = origin_checkGroupOfPosition + new Vector3(24, 0, 0);
            // A member that starts a group gets a faint 0.3 line; start defaults to true.
            if (start)
                _tableLine.alpha = 0.3f;
            else
                _tableLine.alpha = 0.8f;
            return;
        }
        _leftCheckGroup.transform.localPosition = origin_checkGroupOfPosition;
        _tableLine.alpha = 0.8f;
    }

    public void HideItem()
    {
        gameObject.SetActive(false);
    }
}
