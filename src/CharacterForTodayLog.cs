/*
 * Makes one character pace back and forth in local space between two range points. Once per leg,
 * when it comes within 10 units of its fixed spot, it pauses 1.5 seconds in a front-facing idle.
 * Init wires pointer events and the outline, activates the object, and stores the range, the fixed
 * spot and the index. It also adds a balloon mark when the visitor's facility record for the prior
 * period has isOccurHpn set. OnEnable randomizes speed and starting direction and begins with a
 * pause. After that, Update alternates between counting down _stopTimer and walking, SetMoveState
 * picks direction and target, and _hadStopped limits pauses to one per leg.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Spine.Unity;
using Newtonsoft.Json;
using OutlineFx;

public class CharacterForTodayLog : MonoBehaviour
{
    public string SpawnID
    {
        get { return _body.SpawnID; }
    }
    
    private CharacterInStage _body = null;
    private SkeletonAnimation _skeletonAnimation = null;
    private OutlineFx.OutlineFx _characterOutline = null;
    
    /// <summary>
    /// 0 walks toward _rangePos0 with ScaleX -1, and 1 walks toward _rangePos1 with ScaleX 1.
    /// </summary>
    private int _moveState = 0;
    /// <summary>
    /// Replaced in InitAnimation by a random whole value from 65 to 84 local units per second.
    /// </summary>
    private float _moveSpeed = 30f;
    private int _nIndex = -1;

    private Vector3 _rangePos0 = Vector3.zero;
    private Vector3 _rangePos1 = Vector3.zero;
    private Vector3 _fixedPos = Vector3.zero;

    /// <summary>
    /// While this is above zero the character stands still, and Update counts it down.
    /// </summary>
    private float _stopTimer = 0f;
    /// <summary>
    /// True once the current leg has paused, which prevents further pauses while it is still within
    /// 10 units of _fixedPos.
    /// </summary>
    private bool _hadStopped = false;

    private Vector3 _destinationPos = Vector3.zero;

    private GameObject _hpnMark = null;

    private EventTrigger.Entry[] _triggerEntries = null;

    public void Init(CharacterInStage body, Vector3 pos0, Vector3 pos1, Vector3 myPos, int myIndex)
    {
        _body = body;

        CreateEventTrigger();

        // apply character outline
        if (GetComponent<OutlineFx.OutlineFx>() == null)
        {
            _characterOutline = gameObject.AddComponent<OutlineFx.OutlineFx>();
        }
        else
        {
            _characterOutline = gameObject.GetComponent<OutlineFx.OutlineFx>();
        }

        HideStrokeByGradeColor();

        // This can run OnEnable before the range points below are assigned. The opening pause
        // keeps any destination from being read until Update ends the timer.
        gameObject.SetActive(true);

        _rangePos0 = pos0;
        _rangePos1 = pos1;
        _fixedPos = myPos;
        _nIndex = myIndex;

        if (CheckIsOccurHpn())
        {
            AttachHpnMark();
        }
    }
    
    void InitAnimation()
    {
        _skeletonAnimation = GetComponent<SkeletonAnimation>();

        if (_skeletonAnimation == null)
        {
            Debug.Log("Skeleton Component is Empty.");
            return;
        }

        _skeletonAnimation.skeleton.ScaleX = -1f;
        _skeletonAnimation.timeScale = 0.8f;
        _skeletonAnimation.maskInteraction = SpriteMaskInteraction.None;

        // A higher index draws on top: index 0 gets order 10 and index 4 gets 14.
        int nOrder = 10 + _nIndex;
        MeshRenderer renderer = gameObject.GetComponent<MeshRenderer>();
        renderer.sortingLayerName = "PopupUI";
        renderer.sortingOrder = nOrder;

        _skeletonAnimation.Update(0f);
        _skeletonAnimation.state.SetAnimation(0, "walk", true);

        // The upper bound of Next is exclusive, so the speed falls in 65 to 84.
        _moveSpeed = new System.Random().Next(65, 85);
        // The parity of a 0 to 9 draw picks starting direction 0 or 1.
        int nMoveState = new System.Random().Next(0, 10) % 2;
        _moveState = nMoveState;

        // Each character starts with a 1.5 s idle. Stop also changes timeScale to 1, replacing the
        // 0.8 set above.
        Stop();
        _hadStopped = true;
    }
    
    void OnEnable()
    {
        InitAnimation();
    }

    public void Destroy()
    {
        _body = null;
        _skeletonAnimation = null;

        CommonMethods.RemoveTriggerEntries(this, _triggerEntries);
        _triggerEntries = null;

        // Returns the balloon mark, if any, before the character itself is despawned.
        DettachHpnMark();

        CharacterResourceLoader.Instance.Despawn(transform);
        Destroy(this);
    }

    void Update()
    {
        if (_stopTimer <= 0f)
        {
            Vector3 srcPos = transform.localPosition;
            Vector3 destPos = Vector3.MoveTowards(srcPos, _destinationPos, _moveSpeed * Time.deltaTime);
            transform.localPosition = destPos;

            // The pause check comes first. For example, walking toward _rangePos1 past _fixedPos
            // pauses once; on resume _hadStopped is still true, so the character walks on.
            if (Vector3.Distance(_fixedPos, srcPos) < 10f && _hadStopped == false)
            {
                Stop();
            }
            else if (Vector3.Distance(_destinationPos, srcPos) < 0.05f)
            {
                // Reaching an end flips 0 to 1 or 1 to 0, which also clears _hadStopped for the
                // return leg.
                int nMoveState = ((_moveState + 1) % 2);
                SetMoveState(nMoveState);
            }
        }
        else
        {
            _stopTimer -= Time.deltaTime;
            if (_stopTimer <= 0f)
            {
                // Resumes the same direction, which reapplies walk and facing and leaves
                // _hadStopped true.
                SetMoveState(_moveState);
            }
        }
    }

    private void SetMoveState(int moveState)
    {
        switch (moveState)
        {
            case 0:
                _skeletonAnimation.skeleton.ScaleX = -1f;
                _skeletonAnimation.state.SetAnimation(0, "walk", true);
                _destinationPos = _rangePos0;
                break;
            case 1:
                _skeletonAnimation.skeleton.ScaleX = 1f;
                _skeletonAnimation.state.SetAnimation(0, "walk", true);
                _destinationPos = _rangePos1;
                break;
        }

        // A change of direction starts a new leg, so one more pause near _fixedPos is allowed.
        if (_moveState != moveState)
        {
            _hadStopped = false;
        }
        
        _moveState = moveState;
    }

    private void Stop()
    {
        _skeletonAnimation.state.SetAnimation(0, "idle_front", true);
        _skeletonAnimation.timeScale = 1f;
        
        _stopTimer = 1.5f;
        
        _hadStopped = true;
    }

    private void CreateEventTrigger()
    {
        // Expects an EventTrigger already on the object, because none is added here.
        EventTrigger trigger = GetComponent<EventTrigger>();

        // Event Enter
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerEnter;
        entry.callback.AddListener((data) => { OnPointerEnterDelegate((PointerEventData)data); });
        trigger.triggers.Add(entry);

        // Event Exit
        EventTrigger.Entry entry2 = new EventTrigger.Entry();
        entry2.eventID = EventTriggerType.PointerExit;
        entry2.callback.AddListener((data) => { OnPointerExitDelegate((PointerEventData)data); });
        trigger.triggers.Add(entry2);

        // Event Click
        EventTrigger.Entry entry3 = new EventTrigger.Entry();
        entry3.eventID = EventTriggerType.PointerClick;
        entry3.callback.AddListener((data) => { OnPointerClickDelegate((PointerEventData)data); });
        trigger.triggers.Add(entry3);

        _triggerEntries = new EventTrigger.Entry[] { entry, entry2, entry3 };
    }

    void OnPointerEnterDelegate(PointerEventData data)
    {
        // Unlike CharacterForCheckout, hover and click work while the character is walking.
        ShowStrokeByGradeColor();
        MouseControl.SetCursor(MouseCursorType.Maginifier);
    }

    void OnPointerExitDelegate(PointerEventData data)
    {
        HideStrokeByGradeColor();
        MouseControl.SetToDefault();
    }

    void OnPointerClickDelegate(PointerEventData data)
    {
        CharacterInfoToolTip.Instance.Show(_body, new Vector3(transform.position.x, transform.position.y + 0.1f, transform.position.z));
    }

    private void ShowStrokeByGradeColor()
    {
        Color lineColor = new Color(0f, 0f, 0f, 1f);
        switch (_body.Grade)
        {
            case CharacterGrade.NORMAL:
                lineColor = UIColor.CharNormalWhite; break;
            case CharacterGrade.RARE:
                lineColor = UIColor.CharRareLight; break;
            case CharacterGrade.UNIQUE:
                lineColor = UIColor.CharUniqueLight; break;
        }

        _characterOutline.Color = lineColor;
    }

    private void HideStrokeByGradeColor()
    {
        _characterOutline.Color = Color.clear;
    }

    private void AttachHpnMark()
    {
        // Keeps at most one mark per character.
        if (_hpnMark != null)
            return;

        Transform cEffect = UILoader.SpawnByPath("Prefabs/Effects/TodayLogBalloonEffect");
        cEffect.SetParent(this.gameObject.transform);
        // As a child the mark follows the walk, so the offset and small scale are in the
        // character's local units.
        cEffect.localPosition = new Vector3(0f, 3.7f, 0f);
        cEffect.localScale = Vector3.one * 0.035f;
        _hpnMark = cEffect.gameObject;
    }

    private void DettachHpnMark()
    {
        if (_hpnMark == null)
            return;

        // Returned through UILoader, matching the SpawnByPath call in AttachHpnMark.
        UILoader.Despawn(_hpnMark.transform);
        _hpnMark = null;
    }

    private bool CheckIsOccurHpn()
    {
        if (_body == null)
            return false;

        PeriodOfDay eTargetPeriod = PeriodOfDay.MORNING;
        // In free mode the period comes from FM_StageManager, otherwise from StageManager.
        PeriodOfDay eMilisPeriod = !StageView.Instance.IsFreeMode ? StageManager.Instance.CurPeriodOfDay : FM_StageManager.Instance.CurPeriod;
        // Targets the period before the current one by subtracting one from its enum value;
        // MORNING has no earlier period and maps to itself.
        eTargetPeriod = eMilisPeriod == PeriodOfDay.MORNING ? PeriodOfDay.MORNING : (PeriodOfDay)((int)eMilisPeriod - 1);

        // A MOU camp queries CampStat_Mou and any other camp queries CampStat_Sea; the record's
        // isOccurHpn flag is returned directly.
        return (_body.Camp == CampType.MOU 
            ? InnManagerOnStage.Instance.CampStat_Mou.FindUsingInfoAtFacilByVisitor(_body, eTargetPeriod)
            : InnManagerOnStage.Instance.CampStat_Sea.FindUsingInfoAtFacilByVisitor(_body, eTargetPeriod)).isOccurHpn;
    }
}
