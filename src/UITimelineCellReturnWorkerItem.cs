/*
 * Shows one returned-worker wisp sprite and mirrors the TlcWorkerState held by the
 * TimelineCellReturnWorkerItem component on the same object. Init picks the sprite name prefix
 * from the worker type. ReflectWispState changes the sprite suffix, selection overlay and scale
 * tween only when that state differs from the last one it applied.
 */
using UnityEngine;

public class UITimelineCellReturnWorkerItem : MonoBehaviour
{
    [SerializeField] private UISprite _wispImg;

    [SerializeField] private UISprite _selectedImg;
    private TweenScale twS;
    private TlcWorkerState _uiTlcWispState;
    private string _namePrefix;

    void Awake()
    {
        _selectedImg.gameObject.SetActive(false);
        twS = _wispImg.GetComponent<TweenScale>();
    }

    public void Init(WorkerType workerType)
    {
        // Caching NORMAL here means the following ReflectWispState call only sets visibility when
        // the sibling state is already NORMAL.
        _uiTlcWispState = TlcWorkerState.NORMAL;
        transform.gameObject.SetActive(true);

        _namePrefix = DICommonResourceNames.GetSpriteTimelineNamePrefix_WorkerType((int)workerType);
        _wispImg.spriteName = _namePrefix + "_normal";
        ReflectWispState();
    }

    public void ReflectWispState()
    {
        if(_wispImg == null)
        {
            return;
        }
        TlcWorkerState TlcWispState = transform.GetComponent<TimelineCellReturnWorkerItem>().TlcWispState;
        // 이 코드 없으면 특정 프레임에서 취소시 대기중 -> 취소 -> 대기중으로 바뀌는 현상 있음(원인 파악 안됨)
        _wispImg.gameObject.SetActive(TlcWispState != TlcWorkerState.NONE);
        // Visibility is refreshed on every call, but the sprite and tween work below runs only on
        // a state change.
        if (_uiTlcWispState == TlcWispState)
        {
            return;
        }
        switch (TlcWispState)
        {
            case TlcWorkerState.NONE:
                _wispImg.gameObject.SetActive(false);
                _selectedImg.gameObject.SetActive(false);
                break;
            case TlcWorkerState.NORMAL:
                _wispImg.spriteName = _namePrefix + "_normal";
                _selectedImg.gameObject.SetActive(false);
                // NORMAL restarts the tween with whatever from, to and style the previous state
                // left on it.
                twS.ResetToBeginning();
                twS.PlayForward();
                break;
            // SELECTED pulses the wisp between normal and 1.2 times scale and shows the overlay,
            // whereas RESERVED drops it once from three times to normal size.
            case TlcWorkerState.SELECTED:
                _wispImg.spriteName = _namePrefix + "_reserved";
                _selectedImg.gameObject.SetActive(true);
                twS.from = Vector3.one;
                twS.to = Vector3.one * 1.2f;
                twS.style = UITweener.Style.PingPong;
                twS.PlayForward();
                break;
            case TlcWorkerState.RESERVED:
                _wispImg.spriteName = _namePrefix + "_reserved";
                _selectedImg.gameObject.SetActive(false);
                twS.from = Vector3.one * 3f;
                twS.to = Vector3.one;
                twS.style = UITweener.Style.Once;
                twS.ResetToBeginning();
                twS.PlayForward();
                break;
            case TlcWorkerState.USING:
                // USING swaps to the disabled sprite without touching the tween.
                _wispImg.spriteName = _namePrefix + "_disabled";
                _selectedImg.gameObject.SetActive(false);
                break;
            default:
                _wispImg.spriteName = _namePrefix + "_disabled";
                _selectedImg.gameObject.SetActive(false);
                break;
        }

        _uiTlcWispState = TlcWispState;
    }
}
