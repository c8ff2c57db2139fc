/*
 * Draws a marker, a line and an arrow from a stage character toward the tile it will arrive at, in
 * one of two layouts chosen by the character's ReadyToEnter flag. Attach binds a character and
 * lays the indicator out. The layout is rebuilt whenever CharacterManager raises
 * OnCalculateAllPathOfChars. The object hides itself when PhaseManager raises OnExecuteAction or
 * once the target reports IsUseless. Pointer enter and exit on the point sprite switch between the
 * focused and normal looks and focus or unfocus the matching thumbnail in ArrivalCharThumbManager.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ArrivalIndicator : MonoBehaviour
{
    /// <summary>
    /// Base sorting order: arrows add 0 to 2 by grade, and focus adds 3, so a focused line and
    /// arrow draw above every grade.
    /// </summary>
    [SerializeField] private readonly int defaultLineLayerOrder = 3;
    [SerializeField] private readonly float defaultLineAlpha = 0.3f;
    [SerializeField] private readonly float enteringLineAlpha = 0.92f;
    /// <summary>
    /// The normal layout uses focusingLineWidth for ready-to-enter targets and this width
    /// otherwise; the focused look uses this width.
    /// </summary>
    [SerializeField] private readonly float defaultLineWidth = 0.32f;
    [SerializeField] private readonly float focusingLineWidth = 0.45f;
    /// <summary>
    /// Layout mode from the previous SwitchIndicatorState call; it starts true, so the first normal
    /// layout plays the scale tween instead of moving the point.
    /// </summary>
    bool _enterMode = true;

    CharacterInStage _target;
    public CharacterInStage Target => _target;


    public Transform pointPosition;
    public SpriteRenderer pointSprite;
    public SpriteRenderer pointActive;

    public SpriteRenderer TargetArrow;
    public Sprite pointSpriteforEnter;
    public Sprite pointSpriteforNormal;
    public LineRenderer pointLine;
    public Texture2D defaultLineTexture2D;
    public Texture2D focusedLineTexture2D;

    /// <summary>
    /// UpdateIndicators does nothing while this is false.
    /// </summary>
    public bool isActive => _target != null;

    /// <summary>
    /// Starts hidden with the focus highlight off. Listeners go onto an EventTrigger that must
    /// already be on the point sprite's object, and OnDestroy removes the path-recalculation
    /// subscription added here.
    /// </summary>
    private void Awake()
    {
        gameObject.SetActive(false);

        pointLine.startWidth = pointLine.endWidth = defaultLineWidth;
        pointActive.gameObject.SetActive(false);

        EventTrigger eventTrigger = pointSprite.gameObject.GetComponent<EventTrigger>();
        EventTrigger.Entry entry_PointerEnter = new EventTrigger.Entry();
        entry_PointerEnter.eventID = EventTriggerType.PointerEnter;
        entry_PointerEnter.callback.AddListener((data) => { OnPointerEnterDelegate((PointerEventData)data); });
        eventTrigger.triggers.Add(entry_PointerEnter);

        EventTrigger.Entry entry_PointerExit = new EventTrigger.Entry();
        entry_PointerExit.eventID = EventTriggerType.PointerExit;
        entry_PointerExit.callback.AddListener((data) => { OnPointerExitDelegate((PointerEventData)data); });
        eventTrigger.triggers.Add(entry_PointerExit);

        CharacterManager.Instance.OnCalculateAllPathOfChars += UpdateIndicators;
    }

    /// <summary>
    /// A null target is logged and gets no layout; otherwise the root moves onto the character and
    /// the unfocused layout is built, and each call registers another handler that hides the
    /// indicator when an action executes.
    /// </summary>
    public void Attach(CharacterInStage target)
    {
        _target = target;

        if (target == null)
        {
            Debug.LogError("Target is null");
            return;
        }

        transform.position = _target.transform.position;

        SetPointFocused(false);
        PhaseManager.Instance.OnExecuteAction += (type) =>
        {
            Hide();
        };
    }

    /// <summary>
    /// The only per-frame work: while visible, release the target and hide once it becomes useless.
    /// </summary>
    private void Update()
    {
        if (!this.gameObject.activeSelf)
        {
            return;
        }

        if (_target == null)
        {
            return;
        }

        if (_target.IsUseless)
        {
            _target = null;
            this.gameObject.SetActive(false);
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Clears every thumbnail in ArrivalCharThumbManager, not only this target's.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
        ArrivalCharThumbManager.Instance.RemoveAllThumbs();
    }

    /// <summary>
    /// Rebuilds the unfocused layout after paths are recalculated, so the line follows the new
    /// arrival tile.
    /// </summary>
    private void UpdateIndicators()
    {
        if (!isActive)
        {
            return;
        }

        SetPointFocused(false);
    }

    /// <summary>
    /// Focused look: full alpha, arrow at 1.5x, focused texture, line alpha 0.92 to 1 in the point
    /// color, highlight on. Unfocused look: half alpha, normal arrow scale, highlight off, then a
    /// full relayout that resets texture, width, colors and orders.
    /// </summary>
    public void SetPointFocused(bool isFocus)
    {
        if (isFocus)
        {
            SetPointAlpha(1f);

            TargetArrow.transform.localScale = Vector3.one * 1.5f;

            pointLine.startWidth = (pointLine.endWidth = defaultLineWidth);
            pointLine.material.SetTexture("_Texture2D", focusedLineTexture2D);

            Color color = pointSprite.color;
            color.a = enteringLineAlpha;
            pointLine.startColor = color;
            color.a = 1f;
            pointLine.endColor = color;

            pointActive.gameObject.SetActive(true);

            // 3 + 3 = 6, above the grade orders 3 to 5.
            pointLine.sortingOrder = (TargetArrow.sortingOrder = defaultLineLayerOrder + 3);
        }
        else
        {
            SetPointAlpha(0.5f);

            TargetArrow.transform.localScale = Vector3.one;

            pointActive.gameObject.SetActive(false);

            SwitchIndicatorState(_target.ReadyToEnter);
        }
    }

    /// <summary>
    /// Line colors take pointSprite.color only at the next focus or layout.
    /// </summary>
    public void SetPointColor(Color color)
    {
        pointSprite.color = color;

        TargetArrow.color = color;
        pointActive.color = color;
    }

    /// <summary>
    /// The arrow follows the alpha only for targets not ready to enter; otherwise it keeps the
    /// color the layout gave it.
    /// </summary>
    public void SetPointAlpha(float alpha)
    {
        Color color = pointSprite.color;
        color.a = alpha;
        pointSprite.color = color;

        if (!_target.ReadyToEnter)
        {
            TargetArrow.color = color;
        }
    }

    // 포인터가 포인트에 들어갈 때
    public void OnPointerEnterDelegate(PointerEventData data)
    {
        // Only ready-to-enter targets react; their layout is also the only one with the point
        // collider enabled.
        if (_target.ReadyToEnter)
        {
            _target.AnimationController.ShowStrokeByGradeColor();
            SetPointFocused(true);
            ArrivalCharThumbManager.Instance.SetThumbFocused(_target, true);
        }
    }
    // 포인터가 포인트에서 빠져나올 때
    public void OnPointerExitDelegate(PointerEventData data)
    {
        // Undoes the enter effects, and SetPointFocused(false) rebuilds the layout.
        if (_target.ReadyToEnter)
        {
            _target.AnimationController.HideStrokeByGradeColor();
            SetPointFocused(false);
            ArrivalCharThumbManager.Instance.SetThumbFocused(_target, false);
        }
    }

    /// <summary>
    /// NORMAL, RARE and UNIQUE give orders 3, 4 and 5; any other grade keeps the current order.
    /// </summary>
    private void SwitchArrowOrder()
    {
        switch (Target.Grade)
        {
            case CharacterGrade.NORMAL:
                TargetArrow.sortingOrder = defaultLineLayerOrder + 0;
                break;
            case CharacterGrade.RARE:
                TargetArrow.sortingOrder = defaultLineLayerOrder + 1;
                break;
            case CharacterGrade.UNIQUE:
                TargetArrow.sortingOrder = defaultLineLayerOrder + 2;
                break;
        }
    }

    private void SwitchIndicatorState(bool isEnter)
    {
        // With no arrival tile there is nothing to point at, so the whole indicator hides and the
        // rest is skipped.
        if (_target.ActionController.ArrivalTileForIndicator == null)
        {
            gameObject.SetActive(false);
            return;
        }

        Vector3 pointPos = _target.ActionController.ArrivalTileForIndicator.transform.position;
        if (isEnter)
        {
            // Reuses this target's thumbnail if one exists, otherwise creates it at the arrival
            // tile.
            ArrivalCharacterThumb arrivalCharThumb = ArrivalCharThumbManager.Instance.Find(_target);
            if (arrivalCharThumb == null)
            {
                arrivalCharThumb = ArrivalCharThumbManager.Instance.CreateArrivalCharThumb(_target, pointPos);
            }
            else
            {
                arrivalCharThumb.SetPosition(pointPos);
            }

            pointSprite.sprite = pointSpriteforEnter;
            pointSprite.transform.localPosition = Vector3.zero;

            pointActive.sprite = pointSpriteforEnter;

            pointPosition.transform.position = pointPos;

            // Get Direction
            TileMap tileMap = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.fmTileMap : StageManager.Instance.tileMap;
            // The corner keeps the character's x and z but takes the y of tile (12, 0) in the
            // character's camp: a character at (1, 2, 0) and tile y of -3 give (1, -3, 0).
            Vector3 arrowDir = new Vector3(_target.transform.position.x, tileMap.GetTile(_target.Camp, 12, 0).transform.position.y, _target.transform.position.z);
            // The end sits at x = 4.8 for allies and -4.8 otherwise, level with the corner; the
            // arrow turns -90 or 90 degrees to match.
            Vector3 arrowPos = new Vector3(_target.Camp == CampType.ALLIES ? 4.8f : -4.8f, arrowDir.y, pointPos.z);

            // Set Position
            pointLine.positionCount = 3;
            // Three points: character, corner, end.
            pointLine.SetPosition(0, _target.transform.position);
            pointLine.SetPosition(1, arrowDir);
            pointLine.SetPosition(2, arrowPos);

            TargetArrow.transform.position = arrowPos;
            TargetArrow.transform.localRotation = Quaternion.Euler(0, 0, _target.Camp == CampType.ALLIES ? -90 : 90);

            // enable
            gameObject.SetActive(true);

            // The line scrolls faster here (2.5) than in the normal layout (0.75).
            pointLine.material.SetFloat("_Velocity", 2.5f);
            pointSprite.GetComponent<Collider2D>().enabled = true;
        }
        else
        {
            // Normal layout: a two-point line from the character to a marker raised 0.45.
            gameObject.SetActive(true);

            pointLine.gameObject.SetActive(true);
            TargetArrow.gameObject.SetActive(true);

            pointSprite.sprite = pointSpriteforNormal;
            pointSprite.transform.localPosition = new Vector3(0f, 0.45f, 0f);

            pointActive.sprite = pointSpriteforNormal;

            // After enter mode the point snaps and the scale tween replays; while staying in
            // normal mode it glides there over 0.1 s.
            if (_enterMode != isEnter)
            {
                TweenScale tweenScale = pointSprite.GetComponent<TweenScale>();
                tweenScale.ResetToBeginning();
                tweenScale.PlayForward();

                // second pos(aniamte)
                pointPosition.transform.position = pointPos;

            }
            else
            {
                // second pos(move)
                LeanTween.move(pointPosition.gameObject, pointPos, 0.1f).setEase(LeanTweenType.easeInOutQuart);
            }

            pointLine.positionCount = 2;

            // With localPosition (0, 0.45, 0) the end is pointPos + (0, 1.2, 0), so a tile at (2,
            // 0, 0) gives (2, 1.2, 0).
            Vector3 dist = pointPos + pointSprite.transform.localPosition * 2 + new Vector3(0f, 0.3f, 0f);

            pointLine.SetPosition(0, _target.transform.position);
            pointLine.SetPosition(1, dist);
            TargetArrow.transform.localPosition = new Vector3(0, 1.06f, 0f);
            TargetArrow.transform.localRotation = Quaternion.Euler(0, 0, 0);
            pointLine.material.SetFloat("_Velocity", 0.75f);

            pointSprite.GetComponent<Collider2D>().enabled = false;
        }

        // Shared tail: width, texture, tiling and colors depend on ReadyToEnter; line alpha runs
        // from 0.3 to 0.98 or 0.8, and the arrow takes the end color.
        pointLine.startWidth = (pointLine.endWidth = Target.ReadyToEnter ? focusingLineWidth : defaultLineWidth);
        pointLine.material.SetTexture("_Texture2D", defaultLineTexture2D);

        float tilingOffsetX = Target.ReadyToEnter ? -2 : -3;
        pointLine.material.SetVector("TilingOffset", new Vector2(tilingOffsetX, 1f));

        Color color = pointSprite.color;
        color.a = defaultLineAlpha;
        pointLine.startColor = color;
        color.a = Target.ReadyToEnter ? 0.98f : 0.8f;
        pointLine.endColor = color;
        TargetArrow.color = color;

        pointLine.sortingOrder = defaultLineLayerOrder;

        // Read by the next call to pick between the tween and the move.
        _enterMode = isEnter;

        SwitchArrowOrder();
    }

    private void OnDestroy()
    {
        // Matches the Awake subscription so a destroyed indicator is no longer called.
        CharacterManager.Instance.OnCalculateAllPathOfChars -= UpdateIndicators;
    }
}
