using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// The game's software cursor: an image that follows the pointer and shows one sprite per
/// MouseCursorType. Loading shows the busy cursor until FinishLoading; cursors asked for
/// meanwhile are kept and shown afterwards.
/// </summary>
public class MouseControl : MonoBehaviour
{
    #region Fields

    [SerializeField] private Image _imgCursor;
    /// <summary>
    /// Sprite per MouseCursorType, in enum order.
    /// </summary>
    [SerializeField] private List<Sprite> _cursorSprites = new List<Sprite>();

    private MouseCursorType _requestedType = MouseCursorType.Default;
    private bool _isLoading;

    #endregion

    #region Properties

    private static MouseControl _instance;
    /// <summary>
    /// Created on first access from a Resources prefab; Awake keeps it across scene loads.
    /// </summary>
    public static MouseControl Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = Instantiate(Resources.Load("Prefabs/UI/Common/MouseControl")) as GameObject;
                go.name = "~MouseControl";
                _instance = go.GetComponent<MouseControl>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The cursor image's transform, at the pointer's screen position (for UI raycasts).
    /// </summary>
    public Transform transCursor => _imgCursor.transform;

    public MouseCursorType CurrentType => _isLoading ? MouseCursorType.Loading : _requestedType;

    #endregion

    private void Awake()
    {
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Follows the pointer whenever it moves, so ToCenter holds until the mouse is used again.
    /// </summary>
    private void Update()
    {
        var pointer = Pointer.current;
        if (pointer == null || pointer.delta.ReadValue() == Vector2.zero) return;
        Vector2 pos = pointer.position.ReadValue();
        transCursor.position = new Vector3(pos.x, pos.y, 0f);
    }

    /// <summary>
    /// Each view starts with a visible default cursor and no loading state.
    /// </summary>
    public void Init(ViewType viewType)
    {
        _isLoading = false;
        _requestedType = MouseCursorType.Default;
        _imgCursor.gameObject.SetActive(true);
        Apply();
    }

    #region Static

    public static void SetCursor(MouseCursorType cursorType)
    {
        var control = Instance;
        switch (cursorType)
        {
            case MouseCursorType.Loading:
                control._isLoading = true;
                break;
            case MouseCursorType.FinishLoading:
                control._isLoading = false;
                break;
            case MouseCursorType.None:
                break;
            default:
                control._requestedType = cursorType;
                break;
        }
        control.Apply();
    }

    public static void SetToDefault()
    {
        SetCursor(MouseCursorType.Default);
    }

    /// <summary>
    /// Drops the loading state and any cursor asked for, back to the default one.
    /// </summary>
    public static void Clear()
    {
        Instance._isLoading = false;
        SetToDefault();
    }

    public static void ShowAndHideCursor(bool isShow)
    {
        Instance._imgCursor.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// Puts the cursor at the middle of the screen.
    /// </summary>
    public static void ToCenter()
    {
        Instance.transCursor.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
    }

    #endregion

    private void Apply()
    {
        int index = (int)CurrentType;
        if (index < _cursorSprites.Count && _cursorSprites[index] != null)
        {
            _imgCursor.sprite = _cursorSprites[index];
        }
    }
}
