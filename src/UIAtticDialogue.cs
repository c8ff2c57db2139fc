/*
 * Shows attic dialogue on the popup layer: Begin subscribes to AtticDialogueManager's node-change
 * and end events and starts a named dialogue. For each node, the comment root is placed at the
 * speaker's balloon position, talk animation and audio play, and either a text balloon or an
 * expression is drawn. Advancing through Interact or CallNext is blocked while _animatingText is
 * set by text animation or an expression. EndDialogue unsubscribes, hides the container, clears
 * the target and runs the stored finish callback once; disabling the component also ends the
 * dialogue.
 */
using UnityEngine;

public class UIAtticDialogue : MonoBehaviour
{
    private static UIAtticDialogue _instance;
    public static UIAtticDialogue Instance
    {
        get
        {
            if (_instance == null)
            {
                // Created lazily from a Resources prefab and parented under PopupLayer when no
                // instance has registered itself in Awake.
                var obj = Instantiate(Resources.Load("Prefabs/UI/Intermission/UIAtticDialogue"), Vector3.zero, Quaternion.identity) as GameObject;
                obj.transform.SetParent(PopupLayer.Instance.transform);
                obj.transform.localScale = Vector3.one;
                _instance = obj.GetComponent<UIAtticDialogue>();
            }

            return _instance;
        }
    }

    public GameObject dialogueContainer;
    [SerializeField] private UIDiagCommentBalloon _diagCommentBalloon;
    [SerializeField] private UIDiagCommentExpression[] _diagCommentExpressions;
    [SerializeField] private GameObject _commentRoot;
    [SerializeField] private GameObject _btnSkip;

    int defaultFontSize;


    private AtticObject _interactingObject;
    private System.Action _callbackFinish;
    private bool _animatingText;

    private void Awake()
    {
        _instance = this;
    }

    public void Init()
    {

    }

    public void Interact()
    {
        // Does nothing outside an active dialogue, including when a missing expression is reached
        // after the dialogue ended.
        if (!AtticDialogueManager.isActive)
        {
            Debug.Log("There is no dialogue to interact.");
            return;
        }

        CallNext();
    }

    public void Begin(string diagName, AtticObject target = null, System.Action callback = null)
    {
        Debug.Log(diagName + " 애틱 대화 시작 ");
        // Each Begin adds these handlers and each EndDialogue removes one copy of each, so the two
        // must pair up.
        AtticDialogueManager.OnNodeChange += UpdateUI;
        AtticDialogueManager.OnEnd += EndDialogue;
        _interactingObject = target;
        dialogueContainer.SetActive(true);
        AtticDialogueManager.BeginDialogue(diagName);
        _callbackFinish = callback;
    }

    public void CallNext()
    {
        // Advancing is refused while text or an expression is animating; OnFinishTextAnimating
        // clears the flag.
        if (_animatingText) return;
        SoundManager.Instance.PlaySoundByName("sfx_commonbtn_press", 0f);
        AtticDialogueManager.Next();
    }

    void UpdateUI(AtticDialogueManager.NodeData data)
    {
        MouseControl.SetCursor(MouseCursorType.Talking);
        ShowDiagComment(data);

        // audios, commentTypes and comments are all indexed by commentIndex; an empty audio string
        // means the comment has no sound.
        if (data.audios[data.commentIndex] != "")
        {
            SoundManager.Instance.PlaySoundByName(data.audios[data.commentIndex], 0f);
        }
    }

    void ShowDiagComment(AtticDialogueManager.NodeData data)
    {
        if (data.isPlayer)
        {
            var saraObj = InnAtticManager.Instance.Sara;
            // The player's lines anchor to Sara, and the talk animation runs only for TEXT_TALK,
            // not for thinking or expressions.
            _commentRoot.transform.localPosition = CalculateLocalPosition(saraObj.GetBalloonPosition());
            if (data.commentTypes[data.commentIndex] == AtticCommentType.TEXT_TALK)
            {
                saraObj.animController.PlayAnimationTalk();
            }

            // Set per node so the talk animation being stopped belongs to this node's speaker.
            _diagCommentBalloon.OnStopAction = () =>
            {
                saraObj.animController.StopAnimationTalk();
            };
        }
        else
        {
            if (_interactingObject == null)
            {
                // A non-player line with no target object falls back to Sara's balloon position,
                // with no talk animation.
                _commentRoot.transform.localPosition = CalculateLocalPosition(InnAtticManager.Instance.Sara.GetBalloonPosition());
            }
            else
            {
                _commentRoot.transform.localPosition = CalculateLocalPosition(_interactingObject.GetBalloonPosition());

                if (data.commentTypes[data.commentIndex] == AtticCommentType.TEXT_TALK)
                {
                    _interactingObject.animController.PlayAnimationTalk();
                }

                _diagCommentBalloon.OnStopAction = () =>
                {
                    _interactingObject.animController.StopAnimationTalk();
                };
            }
        }

        SetComment(data);
    }

    public void EndDialogue(AtticDialogueManager.NodeData data)
    {
        // Removing a handler that is not subscribed has no effect in C#, so this also works when
        // OnDisable calls it with no dialogue running.
        AtticDialogueManager.OnNodeChange -= UpdateUI;
        AtticDialogueManager.OnEnd -= EndDialogue;

        AtticDialogueManager.EndDialogue();
        dialogueContainer.SetActive(false);
        MouseControl.SetToDefault();
        _interactingObject = null;
        // The callback is cleared before it runs so a later EndDialogue, such as from OnDisable,
        // does not call it again.
        var callback = _callbackFinish;
        _callbackFinish = null;
        callback?.Invoke();
        Debug.Log("애틱 대화 끝");
    }

    private void OnDisable()
    {
        // Ends the dialogue whenever this UI is disabled; EndDialogue does not read its argument,
        // so null is accepted.
        EndDialogue(null);
    }

    void SetComment(AtticDialogueManager.NodeData data)
    {
        // TEXT_TALK and TEXT_THINK draw the same balloon text and actor name; the expression types
        // show their expression and hide the balloon; any other type draws nothing new.
        switch (data.commentTypes[data.commentIndex])
        {
            case AtticCommentType.TEXT_TALK:
                _diagCommentBalloon.DrawText(data.comments[data.commentIndex]);
                _diagCommentBalloon.SetActorName(data.actor);
                break;
            case AtticCommentType.TEXT_THINK:
                _diagCommentBalloon.DrawText(data.comments[data.commentIndex]);
                _diagCommentBalloon.SetActorName(data.actor);
                break;
            case AtticCommentType.EXCITED:
                ShowCommentExpression(AtticCommentType.EXCITED);
                _diagCommentBalloon.Hide();
                break;
            case AtticCommentType.DISPLEASED:
                ShowCommentExpression(AtticCommentType.DISPLEASED);
                _diagCommentBalloon.Hide();
                break;
            case AtticCommentType.ABSURD:
                ShowCommentExpression(AtticCommentType.ABSURD);
                _diagCommentBalloon.Hide();
                break;
            case AtticCommentType.EXCLAMATION:
                ShowCommentExpression(AtticCommentType.EXCLAMATION);
                _diagCommentBalloon.Hide();
                break;
            case AtticCommentType.CURIOUS:
                ShowCommentExpression(AtticCommentType.CURIOUS);
                _diagCommentBalloon.Hide();
                break;
            default:
                break;
        }

    }

    public void SetAnimatingState(bool isAnimating)
    {
        _animatingText = isAnimating;
    }

    public void OnFinishTextAnimating()
    {
        SetAnimatingState(false);
        _diagCommentBalloon.OnStop();
    }

    public void OnStartTextAnimating()
    {
        SetAnimatingState(true);
    }

    private void ShowCommentExpression(AtticCommentType expressionType)
    {
        bool isSuccess = false;

        // The first expression with a matching type wins; later ones with the same type are not
        // shown.
        for (int i = 0; i < _diagCommentExpressions.Length; i++)
        {
            if (_diagCommentExpressions[i].ExpressionType == expressionType)
            {
                // The expression counts as animating, so CallNext is blocked until
                // OnFinishTextAnimating runs.
                SetAnimatingState(true);
                _diagCommentExpressions[i].Show();
                isSuccess = true;
                break;
            }
        }

        if (!isSuccess)
        {
            Debug.Log(string.Format("! {0} does not exist.", expressionType));
            // With no matching expression the node is skipped by advancing at once, unless text is
            // still marked as animating.
            Interact();
        }
    }

    private Vector3 CalculateLocalPosition(Vector3 refPos)
    {
        Vector3 worldPos = Camera.main.WorldToViewportPoint(refPos);
        worldPos = UICamera.mainCamera.ViewportToWorldPoint(worldPos);
        // Maps the point into the comment root's own space, with InverseTransformVector applying
        // its rotation and scale but not its position.
        return _commentRoot.transform.InverseTransformVector(worldPos);
    }
}
