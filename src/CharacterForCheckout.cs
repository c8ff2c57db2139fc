/*
 * Moves one character through a checkout sequence on a popup UI layer. It fades in and walks to an
 * assigned spot, later walks to a checkout spot, hops, shows a gold effect and walks to an exit
 * point. Init wires pointer events and the outline. PlayComeIn stores the target and index, then
 * activates the object so OnEnable starts the entry, and PlayGoOut starts the exit leg. The single
 * _moveState field is shared by Update, Stop and the coroutines and selects which leg runs: Update
 * walks toward _destPos, and Stop decides what follows each arrival.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Spine.Unity;
using Newtonsoft.Json;
using OutlineFx;

public class CharacterForCheckout : MonoBehaviour
{
    public string SpawnID
    {
        get { return _body.SpawnID; }
    }

    private CharacterInStage _body = null;
    private SkeletonAnimation _skeletonAnimation = null;
    private OutlineFx.OutlineFx _characterOutline = null;

    private int _moveState = 0; // 0: stop, 1: going in, 2: going to checkout, 3: going out
    /// <summary>
    /// World units per second used by Update; PlayGoingOut multiplies it by 1.5 for the exit leg,
    /// so 1.25 becomes 1.875.
    /// </summary>
    private float _moveSpeed = 1.25f;
    private Vector3 _destPos = Vector3.zero;
    private Vector3 _goOutPos = Vector3.zero;
    /// <summary>
    /// Invoked on arrival in state 1 or 3 and then cleared, so each stored callback fires at most
    /// once.
    /// </summary>
    private Action _callback = null;

    /// <summary>
    /// Queue position; while it is -1 OnEnable does nothing. It also staggers start delays and sets
    /// the sorting order.
    /// </summary>
    private int _nIndex = -1;

    /// <summary>
    /// Kept so Destroy can remove exactly the listeners that CreateEventTrigger added.
    /// </summary>
    private EventTrigger.Entry[] _triggerEntries = null;

    public void Init(CharacterInStage body)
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

        // Starts with a transparent outline so it appears only on hover.
        HideStrokeByGradeColor();

        // If _nIndex is still -1 here, the OnEnable this causes skips the entry animation.
        gameObject.SetActive(true);
    }

    void InitAnimation()
    {
        _skeletonAnimation = GetComponent<SkeletonAnimation>();

        if (_skeletonAnimation == null)
        {
            Debug.Log("Skeleton Component is Empty.");
            return;
        }

        _skeletonAnimation.state.SetAnimation(0, "idle", true);

        _skeletonAnimation.skeleton.ScaleX = -1f;
        // Fully transparent until PlayComingIn's delay ends and sets alpha back to 1.
        _skeletonAnimation.skeleton.A = 0f;
        _skeletonAnimation.timeScale = 1.75f;
        _skeletonAnimation.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;

        // A lower index draws on top: index 0 gets order 20 and index 3 gets 17.
        int nOrder = 20 - _nIndex;
        MeshRenderer renderer = gameObject.GetComponent<MeshRenderer>();
        renderer.sortingLayerName = "PopupUI";
        renderer.sortingOrder = nOrder;

        // Applies the pose immediately so the first rendered frame matches these settings.
        _skeletonAnimation.Update(0f);
    }

    public void PlayComeIn(Vector3 toPos, int nIndex, Action callbackStop = null)
    {
        _destPos = toPos;
        _nIndex = nIndex;
        _callback = callbackStop;

        // Unity calls OnEnable when the object becomes active, and OnEnable builds the animation
        // and starts the delayed walk-in, so _nIndex must be set before this line.
        gameObject.SetActive(true);
    }
    
    public void PlayGoOut(Vector3 toPos1, Vector3 toPos2, int nIndex, Action callbackStop = null)
    {
        _destPos = toPos1;
        _goOutPos = toPos2;
        _nIndex = nIndex;
        _callback = callbackStop;
        
        StartCoroutine(PlayGoCheckOut(_nIndex));
    }
    
    void OnEnable()
    {
        if (_nIndex != -1)
        {
            InitAnimation();
            StartCoroutine(PlayComingIn(_nIndex));
        }
    }

    IEnumerator PlayComingIn(int nIndex)
    {
        yield return new WaitForSeconds(0.2f); // initial delay
        // For index 2 the total wait is 0.2 + 0.3 = 0.5 s, so queued characters appear one after
        // another.
        yield return new WaitForSeconds(0.15f * nIndex); // indexOrder delay

        _skeletonAnimation.skeleton.A = 1f;
        _skeletonAnimation.state.SetAnimation(0, "walk", true);
        _moveState = 1;
    }

    IEnumerator PlayGoCheckOut(int nIndex)
    {
        // For index 3 this waits 0.6 s, so departures are staggered in queue order.
        yield return new WaitForSeconds(0.2f * nIndex); // indexOrder delay

        _skeletonAnimation.state.SetAnimation(0, "walk", true);
        _skeletonAnimation.timeScale = 2f;
        _moveState = 2;
    }

    IEnumerator PlayGoingOut()
    {
        _skeletonAnimation.timeScale = 1f;
        _skeletonAnimation.state.SetAnimation(0, "walk_back", true);
        // A small hop made of four 4-unit steps up and then two 8-unit steps down, 0.02 s apart,
        // with a net change of zero in local Y.
        for (int i = 0; i < 4; i++)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 4f, transform.localPosition.z);
            yield return new WaitForSeconds(0.02f);
        }

        _skeletonAnimation.state.SetAnimation(0, "walk", true);
        for (int i = 0; i < 2; i++)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - 8f, transform.localPosition.z);
            yield return new WaitForSeconds(0.02f);
        }

        _skeletonAnimation.state.SetAnimation(0, "walk", true);
        // Set only after the hop; Stop has already reset the state to 0, so Update does not move
        // the character during it.
        _moveState = 3;
        _destPos = _goOutPos;
        _moveSpeed *= 1.5f;
    }

    public void ShowGoldAcquireEffect()
    {
        Transform cEffect = UILoader.SpawnByPath("Prefabs/Effects/GoldAcquireEffect");
        cEffect.SetParent(this.transform.parent);
        // _destPos is still the checkout spot at this point, because PlayGoingOut replaces it only
        // after its hop.
        cEffect.position = _destPos + new Vector3(0f, 0.26f, 0f);
        cEffect.localScale = Vector3.one * 1.5f;

        cEffect.GetComponent<GoldAcquireEffect>().PlayOnUI();
    }

    public void Destroy()
    {
        _body = null;
        _skeletonAnimation = null;

        // Removes the listeners from the EventTrigger before the transform goes back to
        // CharacterResourceLoader.
        CommonMethods.RemoveTriggerEntries(this, _triggerEntries);
        _triggerEntries = null;

        CharacterResourceLoader.Instance.Despawn(transform);
        // Resolves to Object.Destroy, which removes only this component and leaves the despawned
        // game object alone.
        Destroy(this);
    }

    void Update()
    {
        if (_moveState != 0)
        {
            Vector3 srcPos = transform.position;
            // Moves at most _moveSpeed * deltaTime per frame, in world space.
            Vector3 destPos = Vector3.MoveTowards(srcPos, _destPos, _moveSpeed * Time.deltaTime);
            transform.position = destPos;

            // Measured from the position before this frame's step, so arrival is usually detected
            // on the frame after reaching the target.
            if (Vector3.Distance(_destPos, srcPos) < 0.05f)
            {
                Stop();
            }
        }
    }

    private void Stop()
    {
        // Arrival at the queue spot: switch to idle and notify once.
        if (_moveState == 1)
        {
            _skeletonAnimation.state.SetAnimation(0, "idle", true);
            _skeletonAnimation.timeScale = 1f;

            _callback?.Invoke();
            _callback = null;
        }
        else if (_moveState == 2)
        {
            // PlayGoingOut runs up to its first yield here. The reset to 0 below then holds Update
            // still until the coroutine sets state 3.
            StartCoroutine(PlayGoingOut());

            ShowGoldAcquireEffect();
            SoundManager.Instance.PlaySoundByName("sfx_gold_twinkle", 0f);
        }
        else if (_moveState == 3)
        {
            SoundManager.Instance.PlaySoundByName("sfx_entrance_enterinn", 0f);

            _callback?.Invoke();
            _callback = null;
        }

        _moveState = 0;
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
        
        EventTrigger.Entry entry3 = new EventTrigger.Entry();
        entry3.eventID = EventTriggerType.PointerClick;
        entry3.callback.AddListener((data) => { OnPointerClickDelegate((PointerEventData)data); });
        trigger.triggers.Add(entry3);

        _triggerEntries = new EventTrigger.Entry[] { entry, entry2, entry3 };
    }

    void OnPointerEnterDelegate(PointerEventData data)
    {
        // Hover and click are ignored while walking. Exit is always handled, so the outline and
        // cursor are always reset.
        if (_moveState != 0)
            return;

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
        if (_moveState != 0)
            return;

        CharacterInfoToolTip.Instance.Show(_body, new Vector3(transform.position.x, transform.position.y + 0.1f, transform.position.z));
    }

    private void ShowStrokeByGradeColor()
    {
        // Any grade not listed below keeps opaque black.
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
}
