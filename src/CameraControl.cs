/*
 * Pans a camera with drag and scroll input, carries momentum after release, and keeps its y
 * position between _yPosMIN and _yPosMAX. An input component calls Press(true), then Drag for each
 * pointer move, then Press(false). Scroll adds to mScroll, and while nothing is pressed Update
 * turns mScroll into mMomentum and moves the transform. ConstrainToBounds corrects only the y
 * axis, either at once or through a SpringPosition, and Update, Press and Drag disable that spring
 * when user input takes over. Separately, it runs the entry animation, forced tilts through a
 * TweenPosition, feedback effects and the distortion material's strength.
 */
using System;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;
using MoreMountains.Feedbacks;

// TileMap 객체의 Drag, Scroll 스크립트
public class CameraControl : MonoBehaviour
{
    /// <summary>
    /// Lowest and highest y the constraint allows for the camera view; TiltForcingCamera also
    /// clamps its target to these values.
    /// </summary>
    [SerializeField]
    private float _yPosMIN = -10.6f;
    [SerializeField]
    private float _yPosMAX = -0.2f;
    [SerializeField]
    private float _defaultDistortionStrength = 0.12f;
    /// <summary>
    /// Multiplies drag deltas and scroll momentum per axis, so a zero component blocks drag and
    /// scroll motion on that axis.
    /// </summary>
    public Vector2 scale = Vector2.one;
    public UIDragObject.DragEffect dragEffect = UIDragObject.DragEffect.Momentum;
    public bool smoothDragStart = true;
    /// <summary>
    /// Share of each drag offset, in hundredths, that is fed into mMomentum; Drag shows the numbers
    /// worked through.
    /// </summary>
    public float momentumAmount = 35;
    public float scrollWheelFactor;

    private Camera mCam;
    private Transform mTrans;
    /// <summary>
    /// True between Press(true) and Press(false); while it is set, Update skips momentum motion.
    /// </summary>
    private bool mPressed;
    private Vector2 mMomentum = Vector2.zero;
    private Bounds mBounds;
    /// <summary>
    /// Pending scroll amount; Update adds it to mMomentum each frame and then eases it toward zero.
    /// </summary>
    private float mScroll;
    private bool mDragStarted;
    /// <summary>
    /// Set by OnLStickMode and cleared only by FinishAnimating.
    /// </summary>
    private bool mAnimating;
    private bool _activeScroll = true;

    private Vector3 _originPos;
    private Vector3 _destPos;

    [SerializeField] private Material _distortionMaterial;   
    [SerializeField] private Animator _animStartCamera;
    [SerializeField] private MMFeedbacks _cameraShake; // 웅덩이 스킬 발동 시 카메라 이펙트
    [SerializeField] private MMFeedbacks _cameraBattle;
    [SerializeField] private MMFeedbacks _cameraThunderbolt;
    [SerializeField] private MMFeedbacks _cameraOnLStickMode;
    [SerializeField] private MMFeedbacks _cameraOffLStickMode;

    private Action _finishAnimCallback;        /* 초기 줌인 연출이 끝나고 실행될 callback */
    private bool _onForcedTilting;      //강제 상승중 True


    public Vector2 currentMomentum
    {
        get { return mMomentum; }
        set { mMomentum = value; }
    }
    public bool isCameraMoving { get { return _onForcedTilting; } }



    #region Unity Event Function


    private void Awake()
    {
        _originPos = transform.position;
    }

    void Start()
    {
        mCam = GetComponent<Camera>();
        mTrans = transform;

        SetHeatDistortion(false);
    }

    void Update()
    {       
        // Nothing runs until a phase exists, so the camera stays still before the phase system has
        // a current phase.
        if (PhaseManager.Instance == null || PhaseManager.Instance.CurrentPhase == null) return;

        // Active Scroll 
        switch (PhaseManager.Instance.CurrentType)
        {
            // Phases not listed in this switch leave _activeScroll at its last value; Scroll reads
            // the flag to ignore input during Battle, WrapupData and Result.
            case PhaseType.SetupTurn:
                _activeScroll = true;
                break;
            case PhaseType.PreNotice:
                _activeScroll = true;
                break;
            case PhaseType.Move:
                _activeScroll = true;
                break;
            case PhaseType.Battle:
                _activeScroll = false;
                break;
            case PhaseType.EnterInn:
                _activeScroll = true;
                break;
            case PhaseType.WrapupData:
                _activeScroll = false;
                break;
            case PhaseType.Result:
                _activeScroll = false;
                break;
        }

        // Uses NGUI's unscaled frame time, so spring and momentum motion do not depend on
        // Time.timeScale.
        float delta = RealTime.deltaTime;
        
        if (mPressed)
        {
            // While the pointer is held, any running spring is stopped and scroll is discarded, so
            // the drag alone places the camera.
            var comp = GetComponent<SpringPosition>();
            if (comp != null) comp.enabled = false;
            mScroll = 0;
        }
        else
        {
            // Scroll becomes momentum: mScroll 0.5 with scale (0,1) adds (0,10).
            mMomentum += scale * (mScroll * 20f);
            // SpringLerp with strength 20 decays mScroll toward zero over a few frames.
            mScroll = NGUIMath.SpringLerp(mScroll, 0f, 20f, delta);

            if (mMomentum.magnitude > 0.01f)
            {
                // SpringDampen returns this frame's step and shrinks mMomentum in place.
                mTrans.localPosition += (Vector3)NGUIMath.SpringDampen(ref mMomentum, 20f, delta);
                // With DragEffect.None an overshoot is cut at once, and other modes spring back;
                // when no correction is needed, any spring left over from before is disabled.
                if (!ConstrainToBounds(dragEffect == UIDragObject.DragEffect.None))
                {
                    var comp = GetComponent<SpringPosition>();
                    if (comp != null) comp.enabled = false;
                }
                // Returns early because momentum has already been dampened for this frame.
                return;
            }
            else mScroll = 0;
        }

        // Still decays leftover momentum while the pointer is pressed or the momentum is below the
        // 0.01 threshold.
        NGUIMath.SpringDampen(ref mMomentum, 20f, delta);
    }
    #endregion



    #region Camera Animation

    /// <summary>
    /// Stores the callback for OnFinishStartAnimation, so a second call made before then replaces
    /// the first callback; Play at time 0 restarts the clip even if it is already running.
    /// </summary>
    public void AnimateOnEnter(Action callback)
    {
        _animStartCamera.SetTrigger("StartCamera");
        _animStartCamera.Play("StartCamera", -1, 0);
        _finishAnimCallback = callback;
    }

    public void ShowStageViewUI()
    {
        // 초기 연출 시작 시 StageViewUI Panel Tween Animation 시작
        StageView.Instance.StartUIPanelTween();
    }

    // 초기 연출이 종료되면 호출
    public void OnFinishStartAnimation()
    {
        // The callback runs once and is then cleared, so a repeated finish call does not run it
        // again.
        if (_finishAnimCallback != null)
        {
            _finishAnimCallback();
            _finishAnimCallback = null;
        }

        // Disabling the animator stops it from writing its animated values after the intro.
        _animStartCamera.enabled = false;
    }


    // 강제로 카메라 시점 이동
    public void TiltForcingCamera(Vector3 destPos, float duration = 0.25f)
    {
        // Target y: above the maximum it clamps to the maximum, below the minimum to the minimum,
        // otherwise it is 0.7 below the given y; for example, destPos.y -5 gives -5.7. The
        // camera's own x and z are kept.
        float y;
        
        if (destPos.y > _yPosMAX)
        {
            y = _yPosMAX;
        }
        else if (destPos.y < _yPosMIN)
        {
            y = _yPosMIN;
        }
        else
        {
            y = destPos.y - 0.7f;
        }
        _destPos = new Vector3(transform.position.x, y, transform.position.z);

        // Requires a TweenPosition on this object, because its fields are set without a null
        // check.
        var tweenPosition = GetComponent<TweenPosition>();  // DG.Tweening에서는 DOMove로 실행 가능
        tweenPosition.from = transform.localPosition;
        tweenPosition.to = _destPos;
        tweenPosition.duration = duration;
        tweenPosition.delay = 0;
        // The finish callback clears _onForcedTilting, which isCameraMoving reports.
        tweenPosition.SetOnFinished(() => { _onForcedTilting = false; });
        tweenPosition.ResetToBeginning();
        tweenPosition.PlayForward();

        _onForcedTilting = true;
    }


    // 카메라 연출이벤트 호출
    public void PlayCameraEffect(CameraEffectType camEffectType, float delayTime = 0f) /* delayTime은 feedback 호출 시 InitialDelay에 지정된 밀리초 동안 지연 */
    {
        // HURT plays the same shake feedback as SHAKE.
        switch (camEffectType)
        {
            case CameraEffectType.SHAKE :
                _cameraShake.InitialDelay = delayTime;
                _cameraShake?.PlayFeedbacks();
                break;            
            case CameraEffectType.BATTLE :
                _cameraBattle.InitialDelay = delayTime;
                _cameraBattle?.PlayFeedbacks();
                break;           
            case CameraEffectType.HURT :
                _cameraShake.InitialDelay = delayTime;
                _cameraShake?.PlayFeedbacks();
                break;            
            case CameraEffectType.THUNDERBOLT :
                _cameraThunderbolt.InitialDelay = delayTime;
                _cameraThunderbolt?.PlayFeedbacks();
                break;
        }
    }

    // 전장의 저승새 모일 때 HeatDistortion 이펙트
    public void SetHeatDistortion(bool isActive)
    {        
        // Shader strength is 0 when off and _defaultDistortionStrength when on; Start turns the
        // effect off.
        float val = 0;
        if (isActive)
            val = _defaultDistortionStrength;           
        _distortionMaterial.SetFloat("_Strength", val);
    }
    #endregion



    /// <summary>
    /// 조이스틱 모드 변경할 때 카메라 애니메이션
    /// </summary>
    public bool OnLStickMode(bool isOn)
    {
        // Returns false while an earlier mode change is still marked as animating; FinishAnimating
        // must be called before another switch is accepted.
        if (mAnimating)
            return false;

        if (isOn)
            _cameraOnLStickMode.PlayFeedbacks();
        else
            _cameraOffLStickMode.PlayFeedbacks();

        mAnimating = true;

        return true;
    }

    public void FinishAnimating()
    {
        mAnimating = false;
    }





    #region CameraMove
    private Vector3 CalculateConstrainOffset()
    {
        // Turns the camera rect corners into world points, then ConstrainRect gives the shift that
        // keeps them within the x limits of mBounds and the y range from _yPosMIN to _yPosMAX.
        Vector3 bottomLeft = new Vector3(mCam.rect.xMin, mCam.rect.yMin, 0);
        Vector3 topRight = new Vector3(mCam.rect.xMax, mCam.rect.yMax, 0);
        bottomLeft = mCam.ScreenToWorldPoint(bottomLeft);
        topRight = mCam.ScreenToWorldPoint(topRight);

        // Press builds mBounds with zero width at the origin, so both x limits are 0; before any
        // press, mBounds is the default empty Bounds.
        Vector2 constrain_min = new Vector2(mBounds.min.x, _yPosMIN);
        Vector2 constrain_max = new Vector2(mBounds.max.x, _yPosMAX);       

        return NGUIMath.ConstrainRect(constrain_min, constrain_max, bottomLeft, topRight);
    }


    public bool ConstrainToBounds(bool immediate)
    {
        if (mTrans != null)
        {
            // Only the y part of the correction is applied.
            Vector3 offset = new Vector3(0, CalculateConstrainOffset().y, 0); // 수평 고정
            if (offset.sqrMagnitude > 0f)
            {
                // Immediate mode subtracts the offset now; otherwise a SpringPosition of strength
                // 20 moves the camera there in world space and ignores time scale.
                if (immediate)
                {
                    mTrans.position -= offset;
                }
                else
                {
                    SpringPosition sp = SpringPosition.Begin(this.gameObject, mTrans.position - offset, 20f);
                    sp.ignoreTimeScale = true;
                    sp.worldSpace = true;
                }
                // True means the view was out of range and a correction was applied or started;
                // the result is also false when Start has not yet set mTrans.
                return true;
            }
        }
        return false;
    }
    #endregion





    #region Event    

    public void Press(bool isPressed)
    {
        if (isPressed) mDragStarted = false;
        mPressed = isPressed;

        if (isPressed)
        {
            // Rebuilt on each press from the y range; its height is _yPosMAX - _yPosMIN, which is
            // 10.4 with the defaults.
            mBounds = new Bounds(Vector3.zero, new Vector3(0, _yPosMAX - _yPosMIN, 0)); // 수평 이동은 없다
            mMomentum = Vector2.zero;
            mScroll = 0;
            var comp = GetComponent<SpringPosition>();
            if (comp != null) comp.enabled = false;
            MouseControl.SetCursor(MouseCursorType.HandGrab);
        }
        else if (dragEffect == UIDragObject.DragEffect.MomentumAndSpring)
        {
            // On release only MomentumAndSpring springs back here, because the other modes were
            // already clamped during Drag.
            ConstrainToBounds(false);
        }
    }

    public void Drag(Vector2 delta)
    {
        // With smoothDragStart, the first drag event after a press is dropped and only marks the
        // drag as started.
        if (smoothDragStart && !mDragStarted)
        {
            mDragStarted = true;
            return;
        }

        // The camera moves against the pointer at four times scale: delta (0,10) with scale (1,1)
        // gives (0,-40).
        Vector2 offset = Vector2.Scale(delta, -scale*4f);
        mTrans.localPosition += (Vector3)offset;      

        // Lerp by 0.67 adds 0.67 × 0.01 × momentumAmount of the offset; with 35 that is 0.2345, so
        // an offset of -40 adds -9.38.
        mMomentum = Vector2.Lerp(mMomentum, mMomentum + offset * (0.01f * momentumAmount), 0.67f);
        // Outside MomentumAndSpring an overshoot is clamped at once and pending motion is cleared,
        // so momentum cannot push past the edge again.
        if (dragEffect != UIDragObject.DragEffect.MomentumAndSpring && ConstrainToBounds(true)) // 드래깅 중 경계를 벗어나지 못하도록 제약
        {
            mMomentum = Vector2.zero;
            mScroll = 0;
        }
    }

    public void Scroll(float delta)
    {
        // 상황에 따라 스크롤 비활성화
        if (!_activeScroll) return;

        if (base.enabled && NGUITools.GetActive(gameObject))
        {
            // A change of direction drops the accumulated scroll, so the new direction responds at
            // once.
            if (Mathf.Sign(mScroll) != Mathf.Sign(delta))
                mScroll = 0f;
            mScroll += delta * scrollWheelFactor;
        }
    }
    #endregion
}
