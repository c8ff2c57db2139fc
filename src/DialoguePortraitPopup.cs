/*
 * Runs the on-screen side of conversations driven by DialogueManager: it starts a dialogue,
 * renders each node in one of five presentations, advances on input and tears everything down at
 * the end. Begin or BeginForReplay either opens a dialogue after a short blur delay or, when the
 * container is already showing, queues the name together with its end callback. EndDialogue runs
 * that callback, then starts the next queued name or fades the popup out once the queue is empty.
 * BeginAfterTime subscribes UpdateUI and EndDialogue to DialogueManager events and to the Submit
 * action, and EndDialogue removes those subscriptions again. UpdateUI hides the other panels and
 * shows the one for the current node's type, and DrawText types the text. The isLoading flag
 * blocks input while a start delay, a CG fade or a separator is still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.InputSystem;
using Spine.Unity;
using MoreMountains.Feedbacks;



public class DialoguePortraitPopup : MonoBehaviour
{
	private static DialoguePortraitPopup _instance;
    /// <summary>
    /// Creates the popup lazily from the Resources prefab the first time it is read, and parents it
    /// under PopupLayer.
    /// </summary>
    public static DialoguePortraitPopup Instance
    {
        get
        {
            if (_instance == null)
            {
                var popup = Instantiate(Resources.Load("Prefabs/UI/Popups/DialoguePortraitPopup"), Vector3.zero, Quaternion.identity) as GameObject;
                popup.transform.SetParent(PopupLayer.Instance.transform);
                // SetParent keeps the world transform by default, so the local scale is set back
                // to one after reparenting.
                popup.transform.localScale = Vector3.one;
                _instance = popup.GetComponent<DialoguePortraitPopup>();
            }
            return _instance;
        }
    }


    /// <summary>
    /// Speech bubbles used by SIMPLE nodes; Awake appends a clone of the first one, so the list
    /// must hold at least one entry in the scene.
    /// </summary>
    public List<DialogueCommentSimple> simpleComments = new List<DialogueCommentSimple>();
    public GameObject dialogueContainer;
    public UILabel NPC_Text;
    public UILabel NPC_label;
    public DialoguePortraitAnimation NPCPortraitR;
    public DialoguePortraitAnimation NPCPortraitL;
    public GameObject playerChoicePrefab;
    public GameObject[] dialogueCursor;

    public GameObject commentPanel;
    public GameObject descriptionPanel;
    public UILabel CG_Text;

    [SerializeField] private DialogueTutorialPanel _dialoguePanel;
    [SerializeField] private UIDialogueImageLoader _extraImage;
    [SerializeField] private UIDialogueImageLoader _eventCG;
    [SerializeField] private DialogueCommentSeparator _separatorComment;

    //for replay
    [SerializeField] private SpriteRenderer _locationBgForReplay;
    [SerializeField] private UnityEngine.U2D.SpriteAtlas _atlasLocBgType;

    [SerializeField] private MMFeedbacks _closeFeedback;
    [SerializeField] private GameObject _btnSkip_for_rel;
    [SerializeField] private GameObject _btnSkip_for_dev;

    private int defaultFontSize;
    private string defaultFontColor;

    private DiagType _curDiagType = DiagType.NONE;

    /// <summary>
    /// Set to false by Begin and back to true only when the closing fade of the last queued
    /// dialogue finishes.
    /// </summary>
    public bool isEnd = true;
    /// <summary>
    /// Starts true so that input is ignored until BeginAfterTime has actually started a dialogue.
    /// </summary>
    private bool isLoading = true;
    /// <summary>
    /// Set by SetOptions while player choices are shown; Interact clears it before calling
    /// CallNext.
    /// </summary>
    private bool dialoguePaused;
    private bool animatingText = false;

    private bool isReplay = false;

    private DialoguePortraitAnimation targetSkeleton;

    List<DialogueChoiceButton> currentChoices = new List<DialogueChoiceButton>();
    /// <summary>
    /// Portrait skeleton assets keyed by portrait name, filled only in Awake and read by
    /// ShowPortraitDiag.
    /// </summary>
    Dictionary<string, SkeletonDataAsset> characterDataAssets = new Dictionary<string, SkeletonDataAsset>();
    /// <summary>
    /// Holds the running DrawText coroutine so that CutTextAnim can stop it.
    /// </summary>
    IEnumerator NPC_TextAnimator;

    /// <summary>
    /// Dialogue names requested while one is already open; this queue moves in step with
    /// _diagEndCallbackInfosQueue, one entry in each per request.
    /// </summary>
    Queue<string> dialogueQueue = new Queue<string>();

    Queue<(MethodInfo, object)> _diagEndCallbackInfosQueue = new Queue<(MethodInfo, object)>();
    Queue<MethodInfo> _diagEndMethodQueue = new Queue<MethodInfo>();

    (MethodInfo, object) _diagEndCallbackInfos;

    MethodInfo _callbackEndDiagM;

    DialogueCommentSimple _currentSimpleComment;
    void Awake()
    {
        // Font size and colour are read from the label before it is recoloured to white, so the
        // values captured here are the prefab's own.
        defaultFontSize = NPC_Text.fontSize;
        _btnSkip_for_rel.SetActive(false);
        _btnSkip_for_dev.SetActive(false);
        defaultFontColor = ColorUtility.ToHtmlStringRGB(NPC_Text.color);

        ColorUtility.TryParseHtmlString("#ffffff", out var color);
        NPC_Text.color = color;

        var bodyNames = new string[] { "staff_sara_portrait", "staff_butter_portrait", "staff_bami_portrait", "staff_dora_portrait", "staff_wisp_portrait" };
        for (int i = 0; i < bodyNames.Length; i++)
        {
            // Preloads each known portrait; a name that fails to load is skipped and later lines
            // using it leave the portrait unchanged.
            var body = SpineLoader.LoadSkeletonDataAssetByName(bodyNames[i]);
            if (body == null)
                continue;
            // Builds the skeleton data now rather than on first display.
            body.GetSkeletonData(false);
            characterDataAssets.Add(bodyNames[i], body);
        }

        commentPanel.SetActive(false);

        {
            // A spare clone of the first bubble gives ShowSimpleDiag at least two bubbles, so a
            // speaker change can always move to a bubble other than the current one.
            var createComment = Instantiate(simpleComments[0].gameObject);
            createComment.transform.SetParent(simpleComments[0].transform.parent);
            createComment.transform.localScale = Vector3.one;
            createComment.gameObject.SetActive(false);
            var comp = createComment.GetComponent<DialogueCommentSimple>();
            simpleComments.Add(comp);
            comp.nIndex = simpleComments.Count - 1; // fail-safe...
        }

    }

    public void Init()
    {
        dialogueContainer.SetActive(false);

        HideTutorialDiag();
        commentPanel.SetActive(false);
    }

    /// <summary>
    /// Entry point for advancing; a tutorial node blocks it while its panel is loading, and nothing
    /// happens when DialogueManager has no active dialogue.
    /// </summary>
    public void Interact()
    {
        if(_curDiagType == DiagType.TUTORIAL
            && _dialoguePanel.IsLoading)
            return;
        if (!DialogueManager.isActive)
        {
            Debug.Log("There is no dialogue to interact.");
            return;
        }

        dialoguePaused = false;
        CallNext();
    }

    /// <summary>
    /// When no dialogue is showing, it starts diagName after a delay; otherwise the name and
    /// callback are queued for EndDialogue. The callback is invoked with no arguments, so it must
    /// take no parameters.
    /// </summary>
    public void Begin(string diagName, MethodInfo callbackEnd = null, object target = null)
    {

        if (!dialogueContainer.activeSelf)
        {
            _diagEndCallbackInfos = (callbackEnd, target);
            isLoading = true;
            StartCoroutine(BeginAfterTime(diagName, 0.1f));
        }
        else
        {
            dialogueQueue.Enqueue(diagName);
            _diagEndCallbackInfosQueue.Enqueue((callbackEnd, target));
        }
        // The portrait reset and placement below run in both branches, so they also happen when
        // the request is only queued.
        isEnd = false;
        dialogueContainer.SetActive(true);
        NPCPortraitR.ResetActor();
        NPCPortraitL.ResetActor();

        // Portraits are parked at x = ±1800 until BeginAfterTime moves them to ±800 and hides them
        // until a node shows one.
        NPCPortraitR.gameObject.transform.localPosition = new Vector3(1800f, NPCPortraitR.gameObject.transform.localPosition.y, NPCPortraitR.gameObject.transform.localPosition.z);
        NPCPortraitL.gameObject.transform.localPosition = new Vector3(-1800f, NPCPortraitL.gameObject.transform.localPosition.y, NPCPortraitL.gameObject.transform.localPosition.z);
        commentPanel.SetActive(false);

        isReplay = false;
    }

    /// <summary>
    /// Works like Begin, but also shows the skip button and the location background, and lets the
    /// Cancel action end the dialogue. In replay mode, EVENT_CG and TUTORIAL nodes are skipped.
    /// </summary>
    public void BeginForReplay(string diagName, EventLoc bgType, MethodInfo callbackEnd = null, object target = null)
    {
        if (!dialogueContainer.activeSelf)
        {
            _diagEndCallbackInfos = (callbackEnd, target);
            _btnSkip_for_rel.SetActive(true);
            isLoading = true;
            StartCoroutine(BeginAfterTime(diagName, 0.1f));
        }
        else
        {
            dialogueQueue.Enqueue(diagName);
            _diagEndCallbackInfosQueue.Enqueue((callbackEnd, target));
        }
        isEnd = false;
        dialogueContainer.SetActive(true);
        NPCPortraitR.ResetActor();
        NPCPortraitL.ResetActor();

        NPCPortraitR.gameObject.transform.localPosition = new Vector3(1800f, NPCPortraitR.gameObject.transform.localPosition.y, NPCPortraitR.gameObject.transform.localPosition.z);
        NPCPortraitL.gameObject.transform.localPosition = new Vector3(-1800f, NPCPortraitL.gameObject.transform.localPosition.y, NPCPortraitL.gameObject.transform.localPosition.z);
        commentPanel.SetActive(false);

        isReplay = true;

        //diag_locBgType_{0}로 받는다.
        Sprite bgSprite = _atlasLocBgType.GetSprite(string.Format("diag_locBgType_{0}", (int)bgType));
        _locationBgForReplay.sprite = bgSprite;
        _locationBgForReplay.gameObject.SetActive(true);

        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed += OnCancel;
    }

    /// <summary>
    /// Waits delayTime, turns on the blur, then waits delayTime again before starting; with 0.1 the
    /// dialogue begins about 0.2 seconds after the call. isLoading stays true for that whole time.
    /// </summary>
    private IEnumerator BeginAfterTime(string diagName, float delayTime = 0.75f)
    {
        yield return new WaitForSeconds(delayTime);

        if(PostProcessingController.Instance != null)
            PostProcessingController.Instance.TurnOnBlur(1f);

        yield return new WaitForSeconds(delayTime);

        NPCPortraitR.gameObject.SetActive(false);
        NPCPortraitL.gameObject.SetActive(false);
        NPCPortraitR.gameObject.transform.localPosition = new Vector3(800, NPCPortraitR.gameObject.transform.localPosition.y, NPCPortraitR.gameObject.transform.localPosition.z);
        NPCPortraitL.gameObject.transform.localPosition = new Vector3(-800, NPCPortraitL.gameObject.transform.localPosition.y, NPCPortraitL.gameObject.transform.localPosition.z);

        // These subscriptions are undone in EndDialogue, and they must be in place before
        // BeginDialogue so the first node reaches UpdateUI.
        DialogueManager.OnNodeChange += UpdateUI;
        DialogueManager.OnEnd += EndDialogue;

        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed += OnNext;

        DialogueManager.BeginDialogue(diagName);

        isLoading = false;
    }

    /// <summary>
    /// One press does one thing, in this order: nothing while loading, otherwise it completes text
    /// that is still typing, otherwise it moves to the next node unless choices have paused the
    /// dialogue.
    /// </summary>
    public void CallNext()
    {
        if (isLoading) {
            return;
        }
		if (animatingText) {
			CutTextAnim();
			return;
		}
        if (!dialoguePaused)
        {
            if (_curDiagType == DiagType.EVENT_CG)
            {
                if (!_eventCG.IsAnimating)
                {
                    // For a CG node the image fades out over 0.2 seconds first; isLoading blocks
                    // further presses until the fade callback advances.
                    isLoading = true;
                    descriptionPanel.SetActive(false);
                    SoundManager.Instance.PlaySoundByName("sfx_commonbtn_press");
                    _eventCG.FadeOutAndHide(0.2f, () =>
                    {
                        this.isLoading = false;
                        DialogueManager.Next();
                    });
                }
            }
            else
            {
                SoundManager.Instance.PlaySoundByName("sfx_commonbtn_press");
                DialogueManager.Next();
            }
        }
    }


    /// <summary>
    /// Called by DialogueManager for each new node. It clears the old choice buttons and text,
    /// applies word and font rules, then shows the panel for the node's type and hides the others.
    /// </summary>
    void UpdateUI(DialogueManager.NodeData data)
    {
        MouseControl.SetCursor(MouseCursorType.Talking);

        foreach (var choice in currentChoices)
        {
            Destroy(choice.gameObject);
        }
        currentChoices = new List<DialogueChoiceButton>();
        // The NPC text starts with the default colour tag, so DrawText appends the typed
        // characters after it.
        NPC_Text.text = "[" + defaultFontColor + "]";
        CG_Text.text = "";
        dialogueContainer.SetActive(true);

        // Runs before _curDiagType is updated, and rewrites this node's comment text before any of
        // the Show methods read it.
        PostConditions(data);

        _curDiagType = data.diagType;

        switch (data.diagType)
        {
            case DiagType.PORTRAIT:
                HideSimpleDiag();
                HideEventCG();
                HideTutorialDiag();
                HideSeparator();
                ShowPortraitDiag(data);
				break;
            case DiagType.SIMPLE:
                HidePortraitDiag();
                HideEventCG();
                HideTutorialDiag();
                HideSeparator();
                ShowSimpleDiag(data);
                break;
            case DiagType.EVENT_CG:
                // Replays skip CG and tutorial nodes; the early return also skips the node's sound
                // below.
                if (isReplay)
                {
                    DialogueManager.Next();
                    return;
                }
                HidePortraitDiag();
                HideSimpleDiag();
                HideTutorialDiag();
                HideSeparator();
                ShowEventCG(data.comments[data.commentIndex], data.sprite);
                break;
            case DiagType.TUTORIAL:
                if (isReplay)
                {
                    DialogueManager.Next();
                    return;
                }
                HidePortraitDiag();
                HideSimpleDiag();
                HideEventCG();
                HideSeparator();
                ShowTutorialDiag(data);
                break;
			case DiagType.SEPARATOR:
				HidePortraitDiag();
                HideEventCG();
                HideTutorialDiag();
                HideSimpleDiag();
				ShowSeparator();
				break;
		}

        // An empty audio entry means the node plays no sound.
        if (data.audios[data.commentIndex] != "")
            SoundManager.Instance.PlaySoundByName(data.audios[data.commentIndex]);
    }

    /// <summary>
    /// Picks the left or right portrait from isRight and dims the other one. Player nodes turn
    /// their comments into choice buttons, while NPC nodes type one comment into the text label.
    /// </summary>
    void ShowPortraitDiag(DialogueManager.NodeData data)
    {
        commentPanel.SetActive(true);
        if (data.isRight)
        {
            targetSkeleton = NPCPortraitR;
            NPCPortraitL.SetStateDimmed(true);
            NPCPortraitR.SetStateDimmed(false);
        }
        else
        {
            targetSkeleton = NPCPortraitL;
            NPCPortraitR.SetStateDimmed(true);
            NPCPortraitL.SetStateDimmed(false);
        }
        targetSkeleton.gameObject.SetActive(true);
        if (data.isPlayer)
        {
            if (data.sprite != "")
            {
                if (targetSkeleton.CurrentActor.actor != data.actor)
                {
                    // A name Awake did not load gives null, and the portrait is left as it is.
                    characterDataAssets.TryGetValue(data.sprite, out var data2);
                    if (data2 == null)
                        return;
                    targetSkeleton.InitSkeletonData(data, data2);
                }
                else
                {
                    targetSkeleton.SetExpression(data.expressions[data.commentIndex], data.actor);
                }

            }

            SetOptions(data.comments);
            if (data.actor.Length > 0)
            {
                NPC_label.text = data.actor;
            }
        }
        else
        {
            if (data.sprite != "")
            {
                if (targetSkeleton.CurrentActor.actor != data.sprite)
                {
                    // As above, a portrait name Awake did not load ends the method here, before
                    // the text is typed or the extra image is updated.
                    characterDataAssets.TryGetValue(data.sprite, out var data2);
                    if (data2 == null)
                        return;
                    targetSkeleton.InitSkeletonData(data, data2);
                }
                else
                {
                    targetSkeleton.SetExpression(data.expressions[data.commentIndex], data.sprite);
                }
            }

            NPC_TextAnimator = DrawText(data.comments[data.commentIndex], 0.01f);
            StartCoroutine(NPC_TextAnimator);
            dialogueCursor[0].SetActive(false);

            if (data.actor.Length > 0)
            {
                // Only when the speaker name changes does the label jump to x = ±586, 8 units
                // higher and tilted ±3 degrees, and then tween down into place over 0.05 seconds.
                if (NPC_label.text != data.actor)
                {
                    var newPos = new Vector3(data.isRight ? 586 : -586, NPC_label.transform.localPosition.y, NPC_label.transform.localPosition.z);
                    NPC_label.transform.localPosition = newPos + new Vector3(0f, 8f, 0f);
                    NPC_label.transform.localRotation = Quaternion.Euler(0f, 0f, data.isRight ? -3f : 3f);
                    TweenPosition.Begin(NPC_label.gameObject, 0.05f, newPos);
                }
                NPC_label.text = data.actor;
            }
        }
        
        // An empty extraImage name hides the extra image for this node.
        if (data.extraImage != "")
        {
            _extraImage.SetSprite(data.extraImage);
        }
        else
            _extraImage.Hide();

    }

    void HidePortraitDiag()
    {
        NPCPortraitL.gameObject.SetActive(false);
        NPCPortraitR.gameObject.SetActive(false);
        commentPanel.SetActive(false);
        _extraImage.Hide();
    }

    /// <summary>
    /// isLoading stays true until the CG has been set (0.5 duration); only then does the
    /// description panel show and typing into CG_Text start.
    /// </summary>
    void ShowEventCG(string comment, string spriteName)
    {
        isLoading = true;
        _eventCG.SetSprite(spriteName, 0.5f, () => {
            descriptionPanel.SetActive(true);
            isLoading = false;
            NPC_TextAnimator = DrawText(comment, 0.01f);
            StartCoroutine(NPC_TextAnimator);
            dialogueCursor[1].SetActive(false);
        });     
    }

    void HideEventCG()
    {
        descriptionPanel.SetActive(false);
        _eventCG.Hide();
    }






    /// <summary>
    /// Chooses the bubble for a SIMPLE node. An extraData entry containing "clear" first hides
    /// every bubble, and the same actor keeps the current bubble.
    /// </summary>
    void ShowSimpleDiag(DialogueManager.NodeData data)
    {
        if (data.extraData[data.commentIndex].Contains("clear"))
            HideSimpleDiag();

        DialogueCommentSimple targetComment = null;
        var newActorName = data.actor;
        if(_currentSimpleComment != null && _currentSimpleComment.ActorName == newActorName)
        {
            // 동일한 캐릭터면 바로 타겟
            targetComment = _currentSimpleComment;
        }
        else
        {
            // 이번에 쓸 말풍선 지정
            bool firstInfoAssigned = false;
            // For a normal line, every bubble other than the current one is assigned in turn, so
            // the last such bubble in the list wins; the current bubble is hidden only if it holds
            // an info line. For an info line, the first bubble that is not the current one is
            // chosen and all others are hidden. With bubbles [A, B] and A current, B is chosen in
            // both cases.
            foreach (var com in simpleComments)
            {
                if (!data.isInfo)
                {
                    if(_currentSimpleComment != null && com.name == _currentSimpleComment.name)
                    {
                        if(com.IsInfo)
                            com.HideComment();
                    }
                    else
                    {
                        targetComment = com;
                    }
                }
                else
                {
                    if ((_currentSimpleComment != null && com.name == _currentSimpleComment.name) ||
                        firstInfoAssigned)
                    {
                        com.HideComment();
                    }
                    else
                    {
                        targetComment = com;
                        firstInfoAssigned = true;
                    }
                }
            }
            if(_currentSimpleComment != null)
            {
                _currentSimpleComment.SetFocused(false);
            }
        }

        // -1 is passed when no font size is given; with "fs" the text before the first comma is
        // parsed, so "28,fs" gives 28.
        int fs = -1;
        if (data.extraData[data.commentIndex].Contains("fs"))
        {
            int fontSize = defaultFontSize;
            int.TryParse(data.extraData[data.commentIndex].Split(',')[0], out fontSize);
            fs = fontSize;
        }

        var refinedDotClickText = ReplaceColorKeyword(data.comments[data.commentIndex]);
		// The portrait key joins sprite and expression with an underscore, for example sprite
		// "sara" with expression "smile" gives "sara_smile".
		targetComment.SetComment("["+defaultFontColor+ "]" + refinedDotClickText, data.actor, data.sprite + "_" + data.expressions[data.commentIndex], fs, data.isRight, data.isInfo);

        _currentSimpleComment = targetComment;
    }

    void HideSimpleDiag()
    {
        foreach(var comment in simpleComments)
            comment.HideComment();
        _currentSimpleComment = null;
    }

    /// <summary>
    /// extraData containing "sp" selects panel type 1, otherwise "vi" selects 2, otherwise 0; "sp"
    /// wins when both appear.
    /// </summary>
    void ShowTutorialDiag(DialogueManager.NodeData data)
    {
        _dialoguePanel.gameObject.SetActive(true);

        int type = 0;
        if (data.extraData[data.commentIndex].Contains("sp"))
        {
            type = 1;
        }
        else if (data.extraData[data.commentIndex].Contains("vi"))
        {
            type = 2;
        }

		_dialoguePanel.SetTutorial(type, data.sprite, data.expressions[data.commentIndex], data.actor, data.comments[data.commentIndex]);
    }

    void HideTutorialDiag()
    {
		_dialoguePanel.gameObject.SetActive(false);
    }

    void ShowSeparator()
    {
        // isLoading blocks input until the separator reports through its callback that it has
        // finished.
        isLoading = true;
        _separatorComment.SetComment( ()=>
        {
            isLoading = false;
        });
    }

    void HideSeparator()
    {
        _separatorComment.HideComment();
    }

    /// <summary>
    /// Also called from OnDisable and OnCancel with null; data is not read. It detaches the event
    /// and input handlers, clears the panels and runs the finished dialogue's callback, then either
    /// starts the next queued dialogue or closes the popup.
    /// </summary>
    public void EndDialogue(DialogueManager.NodeData data)
    {
        SoundManager.Instance.StopTextTypingSound();

        DialogueManager.OnNodeChange -= UpdateUI;
        DialogueManager.OnEnd -= EndDialogue;

        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed -= OnNext;

        DialogueManager.EndDialogue();
        _extraImage.Hide();
        HideSimpleDiag();
        HideTutorialDiag();
        ResetCommentPanel();

        _curDiagType = DiagType.NONE;

        // The callback is cleared after use, so a second EndDialogue call does not invoke it
        // again.
        _diagEndCallbackInfos.Item1?.Invoke(_diagEndCallbackInfos.Item2, null);
        _diagEndCallbackInfos = (null, null);

        if (dialogueQueue.Count != 0)
        {
            var newDiagName = dialogueQueue.Dequeue();
            // Name and callback were queued together, so dequeuing both here keeps the two queues
            // aligned.
            var diagEndMthodInfo = _diagEndCallbackInfosQueue.Dequeue();
            
            if (newDiagName != null)
            {
                _diagEndCallbackInfos = diagEndMthodInfo;
                // BeginAfterTime adds the handlers back, so the next dialogue starts about 0.4
                // seconds later.
                StartCoroutine(BeginAfterTime(newDiagName, 0.2f));
            }

        }
        else
        {
            //모든 다이얼로그가 끝났을 때 PostProcessVolume Blur off
            if(PostProcessingController.Instance != null)
                PostProcessingController.Instance.TurnOffBlur();

            _btnSkip_for_rel.SetActive(false);

            // Fades the container to alpha 0 over 0.4 seconds; the finish handler hides it and
            // resets the panel alpha to 1 so that the next Begin is visible.
            var twAlpha = TweenAlpha.Begin(dialogueContainer, 0.4f, 0f, 0f);
            twAlpha.SetOnFinished(() =>
            {
                isEnd = true;
                dialogueContainer.SetActive(false);
                MouseControl.SetToDefault();
                dialogueContainer.GetComponent<UIPanel>().alpha = 1f;
                UnityEngine.Object.Destroy(twAlpha);
            });

            if (isReplay)
            {
                var twAlpha2 = TweenAlpha.Begin(_locationBgForReplay.gameObject, 0.3f, 0f, 0f);
                twAlpha2.SetOnFinished(() =>
                {
                    _locationBgForReplay.gameObject.SetActive(false);
                    _locationBgForReplay.color = Color.white;
                    UnityEngine.Object.Destroy(twAlpha2);
                });

                // Undoes the Cancel subscription made in BeginForReplay.
                Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed -= OnCancel;
            } 


            _closeFeedback.PlayFeedbacks();

            // The close action runs once, after the last queued dialogue, and is then cleared, so
            // callers set it again for each opening.
            dialogueCloseAction?.Invoke();
            dialogueCloseAction = null;
        }

    }

    private void OnDisable()
    {
        EndDialogue(null);
    }

    /// <summary>
    /// Types text word by word, one character every time seconds, into CG_Text for CG nodes and
    /// into NPC_Text otherwise. When done, it stops the typing sound and the talk animation and
    /// shows the matching cursor (1 for CG, 0 otherwise).
    /// </summary>
    IEnumerator DrawText(string text, float time)
    {
        animatingText = true;
        SoundManager.Instance.PlayTextTypingSound();



        UILabel targetLabel = NPC_Text;
        int arrowIndex = 0;

        switch (_curDiagType)
        {
            case DiagType.PORTRAIT:
                targetSkeleton.PlayAnimationTalk();
                targetLabel = NPC_Text;
                arrowIndex = 0;
                break;
            case DiagType.EVENT_CG:
                arrowIndex = 1;
                targetLabel = CG_Text;
                break;
        }

        string[] words = text.Split(' ');
        for (int j = 0; j < words.Length; j++)
        {

            string word = words[j];

            if(j != words.Length - 1)
                word = word + ' '; 

            // Each word is appended to the text as it stood when the word began, so earlier words
            // stay and only the current word grows.
            string previousText = targetLabel.text;
            float previousHeight = targetLabel.height;
            if (targetLabel.height > previousHeight)
            {
                previousText += System.Environment.NewLine;
            }

            for (int i = 0; i < word.Length; i++)
            {
				string txtBuf = "";
				// Once the revealed part holds "<", the index moves on until it also holds ">", so
				// a tag appears whole and is turned into a colour code. For "<b>Hi" the steps show
				// the converted "<b>", then converted "<b>H", then "<b>Hi".
				if (word.Substring(0, i + 1).Contains("<"))
				{
					bool exit = false;
					while (!exit)
					{
						if (word.Substring(0, i + 1).Contains(">"))
						{
							exit = true;
						}
						else
						{
							i++;
						}
					}
					//캐릭터 키워드 색상 변경
                    txtBuf = ReplaceColorKeyword(word.Substring(0, i + 1));
				}
				else
				{
					txtBuf = word.Substring(0, i + 1);
				}

				targetLabel.text = previousText + txtBuf;
                yield return new WaitForSeconds(time);
            }
        }

        animatingText = false;
        SoundManager.Instance.StopTextTypingSound();

        if (_curDiagType == DiagType.PORTRAIT)
        {
            targetSkeleton.StopAnimationTalk();
        }

        // Show Blinking Cursor
        dialogueCursor[arrowIndex].SetActive(true);
    }

    /// <summary>
    /// Stops typing and writes the current node's whole comment at once, with colour keywords
    /// converted, for PORTRAIT and CG nodes, then shows the cursor as DrawText would.
    /// </summary>
    void CutTextAnim()
    {
		StopCoroutine(NPC_TextAnimator);

        int arrowIndex = 0;

        if (_curDiagType == DiagType.PORTRAIT)
        {
            targetSkeleton.PlayAnimationTalk();

            //캐릭터 키워드 색상 적용
            NPC_Text.text = "[" + defaultFontColor + "]"
                + ReplaceColorKeyword(DialogueManager.nodeData.comments[DialogueManager.nodeData.commentIndex]) ;
            arrowIndex = 0;
        }
        else if (_curDiagType == DiagType.EVENT_CG) {
            arrowIndex = 1;
			CG_Text.text = ReplaceColorKeyword(DialogueManager.nodeData.comments[DialogueManager.nodeData.commentIndex]);
        }

        animatingText = false;
        SoundManager.Instance.StopTextTypingSound();

        if (_curDiagType == DiagType.PORTRAIT)
        {
            targetSkeleton.StopAnimationTalk();
        }

        // Show Blinking Cursor
        dialogueCursor[arrowIndex].SetActive(true);
    }

    /// <summary>
    /// Creates one button per choice under the prefab's parent, placed 120 units apart starting at
    /// y = -260 (the third button sits at -500). Each button is given its index, and the dialogue
    /// is then paused.
    /// </summary>
    public void SetOptions(string[] choices)
    {
        for (int i = 0; i < choices.Length; i++)
        {
            var go = UnityEngine.Object.Instantiate<GameObject>(playerChoicePrefab.gameObject, playerChoicePrefab.transform.position, Quaternion.identity);

            go.transform.SetParent(playerChoicePrefab.transform.parent, true);
            go.transform.localPosition = new Vector3(0f, -260 + (-120 * i));
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            go.SetActive(true);

            currentChoices.Add(go.GetComponent<DialogueChoiceButton>());
            currentChoices[currentChoices.Count - 1].SetText(i, choices[i]);
        }
        dialoguePaused = true;
    }







    /// <summary>
    /// For NPC lines, sets the text font size from extraData's "fs" entry, using the same parsing
    /// as ShowSimpleDiag, or resets it to the default.
    /// </summary>
    void PostConditions(DialogueManager.NodeData data)
    {
        ReplaceWord(data);
        if (!data.isPlayer)
        {
            //Set Font Size
            if (data.extraData[data.commentIndex].Contains("fs"))
            {
                int fontSize = defaultFontSize;
                int.TryParse(data.extraData[data.commentIndex].Split(',')[0], out fontSize);
                NPC_Text.fontSize = fontSize;
            }
            else
                NPC_Text.fontSize = defaultFontSize;
        }
    }

    void ResetCommentPanel()
    {
        NPC_Text.text = "";
        NPC_label.text = "";
    }

    #region tools

    /// <summary>
    /// Replaces the {NAME} and {GOLD} tokens with fixed text, writing the result back into the
    /// node's comment array.
    /// </summary>
    void ReplaceWord(DialogueManager.NodeData data)
    {
        if (data.comments[data.commentIndex].Contains("{NAME}"))
        {
            data.comments[data.commentIndex] = data.comments[data.commentIndex].Replace("{NAME}", "플레이어 이름");
        }
        if (data.comments[data.commentIndex].Contains("{GOLD}"))
        {
            data.comments[data.commentIndex] = data.comments[data.commentIndex].Replace("{GOLD}", "999,999");
        }
    }

	/// <summary>
	/// Maps the short tags &lt;b&gt;, &lt;w&gt;, &lt;u&gt; and &lt;r&gt; to [RRGGBB] colour codes
	/// from UIColor, and &lt;/&gt; to [-], which ends the colour.
	/// </summary>
	string ReplaceColorKeyword(string strText)
	{
		string newStrText = strText;
		if (strText.Contains("<b>"))
		{
			newStrText = newStrText.Replace("<b>", "[" + ColorUtility.ToHtmlStringRGB(UIColor.SecondaryDark) + "]");
		}
		if (strText.Contains("<w>"))
		{
			newStrText = newStrText.Replace("<w>", "[" + ColorUtility.ToHtmlStringRGB(UIColor.DarkRed) + "]");
		}
		if (strText.Contains("<u>"))
		{
			newStrText = newStrText.Replace("<u>", "[" + ColorUtility.ToHtmlStringRGB(UIColor.CharUnique) + "]");
		}
		if (strText.Contains("<r>"))
		{
			newStrText = newStrText.Replace("<r>", "[" + ColorUtility.ToHtmlStringRGB(UIColor.CharRare) + "]");
		}
        if (strText.Contains("</>"))
        {
            newStrText = newStrText.Replace("</>", "[-]");
        }
		return newStrText;
	}

    #endregion

    /// <summary>
    /// Bound only during replays; it ends the dialogue straight away unless the popup is hidden or
    /// still loading.
    /// </summary>
    private void OnCancel(InputAction.CallbackContext context)
    {
        if (dialogueContainer.activeSelf == false) //다이얼로그 안하고 있을 때
            return;

        if (isLoading) //다이얼로그 로딩중일 때
            return;

        EndDialogue(null);
    }

    /// <summary>
    /// Submit handler added in BeginAfterTime; it ignores input while the popup is hidden or
    /// loading, and otherwise advances through Interact.
    /// </summary>
    void OnNext(InputAction.CallbackContext context)
    {
        if (dialogueContainer.activeSelf == false) //다이얼로그 안하고 있을 때
            return;

        if (isLoading) //다이얼로그 로딩중일 때
            return;

        Interact(); 
    }

    /// <summary>
    /// Invoked once when the popup closes after the last queued dialogue, and cleared there.
    /// </summary>
    public Action dialogueCloseAction;
}
