/*
 * Drives the attic scene: it asks AtticRoomLoader for the current stage's room, places a balloon
 * indicator over each attic object once that room is loaded, moves and stops Sara, and routes
 * interactions to a dialogue, a collection popup or nothing. _curCollisedObj holds the one object
 * focused by collision, and Submit acts on it. While the component is enabled, the UI Submit,
 * Cancel and RightClick inputs are handled here, but each handler returns early while a popup or
 * dialogue is open. SetActiveUIs toggles the UI layer, the preparation button and lobby key input
 * together.
 */
using MoreMountains.Feedbacks;
using System;
using UnityEngine;
using UnityEngine.InputSystem;

public class InnAtticManager : MonoBehaviour
{
    private static InnAtticManager _instance;
    [SerializeField] private AtticPlayableChar _sara;
    [SerializeField] private GameObject _uiBalloonsRoot;
    [SerializeField] private GameObject _uiInstruction;
    [SerializeField] private GameObject _uiLayer;
    [SerializeField] private GameObject _uiRefInteractDiag;
    [SerializeField] private MMFeedbacks[] _mmFeedbacks;
    private AtticObject _curCollisedObj;

    /// <summary>
    /// Assigned only in Awake and not created on demand, so it is null until this component wakes.
    /// </summary>
    public static InnAtticManager Instance => _instance;
    public AtticPlayableChar Sara => _sara;
    public bool IsSaraMoving => _sara.IsMoving;

    private void Awake()
    {
        _instance = this;
    }

    public Vector2 GetPlayableRangeXAtCurrentRoom()
    {
        var curRoomGroup = AtticRoomLoader.Instance.CurrentRoomGroup;
        if (curRoomGroup == null)
        {
            // Zero range when no room group is current, such as before the first load finishes.
            return Vector2.zero;
        }

        return curRoomGroup.GetPlayableRangeX();
    }

    public void LoadScene()
    {
        var curStageNum = RecordDataManager.Instance.CurStageNum;
        InitRoom(curStageNum);
    }

    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable ties the input handlers to this
        // component being enabled.
        SetAtticInputAction(true);
    }

    private void OnDisable()
    {
        SetAtticInputAction(false);
    }

    public void SetAtticInputAction(bool isActive)
    {
        if (isActive)
        {
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed += OnPlay;
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed += OnCancel;
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("RightClick").performed += OnCancel;
        }
        else
        {
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed -= OnPlay;
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed -= OnCancel;
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("RightClick").performed -= OnCancel;
        }
    }

    public void InitRoom(int stageNum)
    {
        // Stage 3 gives "03" and the room "AtticLobby_s03"; stage 12 gives "12"; numbers with
        // three or more digits are neither padded nor cut.
        string numStr = string.Format("{0:00}", stageNum);
        // Indicators are placed only in the finish callback, once the new room group is active and
        // CurrentRoomGroup points to it.
        Action callback = () => { SetObjectIndicatorsOnRoom(); };
        AtticRoomLoader.Instance.LoadRoom("AtticLobby_s" + numStr, callback);
    }

    public void MoveSaraTo(Vector2 destination, Action callback = null)
    {
        _sara.StartMoving(destination, callback);
        // Lobby key input stays off during the move; StopSaraMoving turns it back on.
        InnLobbyView.Instance.SetKeyInputOnLobbyView(false);
    }

    public void InteractWithObject(AtticObject atticObj)
    {
        switch (atticObj.ObjectType)
        {
            case AtticObjectType.WISP:
                // A wisp gets no action here, yet still reaches the look-at and UI hiding below.
                break;
            case AtticObjectType.OBJECT:
                {
                    // Only the object named "collection" plays the first feedback, but every
                    // OBJECT opens the collection popup.
                    if(atticObj.AtticDiagName== "collection") _mmFeedbacks[0].PlayFeedbacks();
                    OpenCollectionPopup();
                    break;
                }
            default:
                {
                    UIAtticDialogue.Instance.Begin(atticObj.AtticDiagName, atticObj, () =>
                    {
                        atticObj.animController.SetState(0);
                        SetActiveUIs(true);
                    });
                    break;
                }
        }

        _sara.LookAtThis(atticObj.transform);
        // Runs after the switch, so the UIs are hidden after the dialogue or popup has started;
        // their finish callbacks restore them.
        SetActiveUIs(false);
    }

    public void SetActiveUIs(bool isActive)
    {
        _uiLayer.SetActive(isActive);
        InnLobbyView.Instance.SetEnablePreparationBtn(isActive);
        InnLobbyView.Instance.SetKeyInputOnLobbyView(isActive);
    }

    public void FocusObjectByCollision(AtticObject collisedObj)
    {
        // Only one object is focused at a time: the previous one is unfocused before the new one
        // takes the slot.
        if (_curCollisedObj != null)
        {
            _curCollisedObj.OnUnfocus();
        }
        _curCollisedObj = collisedObj;
        _curCollisedObj.OnFocus(true);
    }

    public void UnfocusObject()
    {
        if (_curCollisedObj != null)
        {
            _curCollisedObj.OnUnfocus();
        }
        _curCollisedObj = null;
    }

    public void OpenCollectionPopup()
    {
        UICollectionPopup.Instance.Show(()=>
        {
            _mmFeedbacks[1].PlayFeedbacks();
            SetActiveUIs(true);
            InnLobbyView.Instance.SetKeyInputOnLobbyView(true);
        });
        
        // Key input goes off after Show is called; the close callback above turns it back on.
        InnLobbyView.Instance.SetKeyInputOnLobbyView(false);
    }

    public void StopSaraMoving()
    {
        if (_sara.IsMoving)
        {
            _sara.StopAutoMoving();
        }
        InnLobbyView.Instance.SetKeyInputOnLobbyView(true);
    }

    private void SetObjectIndicatorsOnRoom()
    {
        var region = AtticRoomLoader.Instance.CurrentRoomGroup;
        if (region == null)
        {
            return;
        }

        var objects = region.AtticObjects;
        for (int i = 0; i < objects.Length; i++)
        {
            // 실제 월드 좌표
            Vector3 worldPos = Camera.main.WorldToViewportPoint(objects[i].GetBalloonPosition());
            // UI Root에 Local 좌표
            worldPos = UICamera.mainCamera.ViewportToWorldPoint(worldPos);
            // InverseTransformVector applies only this transform's rotation and scale, not its
            // position, and the result becomes a local position under _uiBalloonsRoot.
            var uiPos = transform.InverseTransformVector(worldPos);

            var balloonUI = UILoader.Spawn(_uiRefInteractDiag);
            balloonUI.transform.SetParent(_uiBalloonsRoot.transform);
            balloonUI.transform.SetAsLastSibling();
            balloonUI.transform.localScale = Vector3.one;

            balloonUI.transform.localPosition = uiPos;
            balloonUI.gameObject.SetActive(true);

            UIAtticIndicator indicator = balloonUI.GetComponent<UIAtticIndicator>();
            // The object and its balloon each keep a reference to the other.
            objects[i].speechBubbleUI = indicator;
            indicator.InitIndicator(objects[i]);
        }
    }

    private void OnPlay(InputAction.CallbackContext context)
    {
        // Checked in this order; any open layer ends the handler before the focused object is
        // touched.
        if (PopupBase.Popups.Count > 0)
        {
            return;
        }

        if (FunctionPopupBase.Popups.Count > 0)
        {
            return;
        }

        if (AtticDialogueManager.isActive)
        {
            return;
        }

        if (!DialoguePortraitPopup.Instance.isEnd)
        {
            return;
        }

        if (_curCollisedObj != null)
        {
            _curCollisedObj.PlayAction();
        }
    }

    private void OnCancel(InputAction.CallbackContext context)
    {
        if (PopupBase.Popups.Count > 0)
        {
            return;
        }

        if (FunctionPopupBase.Popups.Count > 0)
        {
            return;
        }

        if (AtticDialogueManager.isActive)
        {
            return;
        }

        if (!DialoguePortraitPopup.Instance.isEnd)
        {
            return;
        }

        // Cancel and right click only stop an automatic move; with no move under way nothing
        // happens.
        if (IsSaraMoving)
        {
            StopSaraMoving();
        }
    }
}
