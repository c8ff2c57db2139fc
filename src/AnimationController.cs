/*
 * Controls a stage character's Spine skeleton: it plays animations by state, flips the facing,
 * colors an outline by grade, and routes pointer hover and click on the character to the HUD,
 * indicators, cursor and a tooltip. Init must run first; it caches the camera and skeleton, adds
 * the outline, and registers three pointer entries on the character's EventTrigger. ChangeState
 * records the previous state so that a one-shot animation can return to it. Hover raises the
 * outline alpha to 1 and exit lowers it to 0, which keeps the grade color in between.
 */
using System;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using MoreMountains.Feedbacks;
using OutlineFx;

public class AnimationController
{
	private CharacterInStage            _character;
	private SkeletonAnimation           _skeletonAnimation;
	private AnimationStateType          _currentState;
	/// <summary>
	/// Holds the state from before the latest ChangeState; the return-to-previous delegate reads
	/// it.
	/// </summary>
	private AnimationStateType          _priventState;

	private Camera                      _camera;
	
	private OutlineFx.OutlineFx         _characterOutline;

	public AnimationStateType CurrentState
	{
		get { return _currentState; }
	}

	public AnimationStateType PriventState
	{
		get { return _priventState; }
	}

	public SkeletonAnimation SkeletonAnimation 
	{ 
		get { return _skeletonAnimation; }
	}

	public string ResourceName
	{
		get{ return _skeletonAnimation.SkeletonDataAsset.name; }
	}

	public void Init ( CharacterInStage character )
	{
		_camera = Camera.main;
		// Logs and continues; a click later converts positions through _camera.
		if( _camera == null ) { Debug.LogError("UI Main Camera is null"); }
		
		// On null, every field stays unset and later calls reach null references.
		if (character == null) 
		{	
			Debug.LogError( "State Initialize Failed - Character is null");
			return;
		}

		_character = character; 
		
		_skeletonAnimation = _character.GetComponent<SkeletonAnimation> ();

        MeshRenderer mesh = _character.GetComponent<MeshRenderer>();
        if (mesh != null) {
            mesh.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            mesh.sortingOrder = 10;

        }
        
        _characterOutline = _character.gameObject.AddComponent<OutlineFx.OutlineFx>();
		
		//Add Stroke coloring
		SetStrokColorByGradeColor();
		// Runs after the color is set, so only the alpha goes to zero and hovering can restore the
		// grade color.
		HideStrokeByGradeColor();
		CreateEventTrigger();
		ChangeState( AnimationStateType.Idle_front, false );
		// Applies the idle animation at once instead of waiting for the next regular skeleton
		// update.
		_skeletonAnimation.Update(0.0f);
	}

	public void Update( float dt )
	{
	}

	public void ChangeState( AnimationStateType type, bool returnToPrevType = false ) 
	{
		// Also runs on the automatic return, so afterward _priventState holds the one-shot state.
		_priventState	= _currentState;
		_currentState	= type;
		
		//Change Animation
		bool loop = IsLoopingAnimation(type);
		// The animation name is the lower-cased enum name, e.g. Walk_back becomes "walk_back",
		// played on track 0.
		TrackEntry te = _skeletonAnimation.state.SetAnimation ( 0, type.ToString().ToLower(), loop );
		
		//Set Entry Exit Setting
		if ( returnToPrevType ) {
			// The delegate reads _priventState when it fires; from Idle_front to Moribund, it
			// switches back to Idle_front.
			te.Complete += delegate (TrackEntry entry) {
				ChangeState( _priventState, false );
			};
		}
		te.MixDuration	= GetTransitionTime(type);
		
		//Set Timescale on Each State
		_skeletonAnimation.timeScale = GetTimeScale(type);
	}

	/// <summary>
	/// To right -> right = false. 
	/// To left -> left = true.
	/// </summary>
	public void LookToLeft ( bool toLeft ) 
	{
		// A ScaleX of -1 mirrors the skeleton horizontally.
		if ( toLeft ) _skeletonAnimation.Skeleton.ScaleX = -1.0f;
		else _skeletonAnimation.Skeleton.ScaleX = 1.0f;
	}

	public void LookToCenter()
	{
		// Alpha characters face left and all other camps face right.
		if ( _character.Camp == CampType.Alpha )
			_skeletonAnimation.Skeleton.ScaleX = -1.0f;
		else 
			_skeletonAnimation.Skeleton.ScaleX = 1.0f;
	}

	public void LookToFrontWhenIdle() 
	{
		_character.AnimationController.ChangeState( AnimationStateType.Idle_front );
	}


	public void LookToBackWhenIdle() 
	{
		_character.AnimationController.ChangeState( AnimationStateType.Idle_back );
	}

    private bool IsLoopingAnimation( AnimationStateType type ) 
	{
		// Every type not listed plays once.
		switch ( type ) {
			case AnimationStateType.Idle_front:
			case AnimationStateType.Idle_back:
			case AnimationStateType.Walk_front:
			case AnimationStateType.Walk_back:
			case AnimationStateType.Moribund:
			case AnimationStateType.VacTime_LatOut:
			case AnimationStateType.VacTime_GoOut:
				return true;
			default:
				return false;
		}
	}

	private float GetTransitionTime( AnimationStateType type ) 
	{
		return 0.2f;
	}

	private float GetTimeScale( AnimationStateType type ) 
	{
		// Moribund and the VacTime types play at triple speed; all others play at normal speed.
		switch ( type ){
	        case AnimationStateType.Idle_back:
	        case AnimationStateType.Walk_front:
	        case AnimationStateType.Walk_back:
	            return 1.0f;
	        case AnimationStateType.Moribund:
	        case AnimationStateType.VacTime_LatOut:
	        case AnimationStateType.VacTime_GoOut:
	            return 3.0f;
	        default:
	            return 1.0f;
	    }
	}

	private void CreateEventTrigger() {
		// The character must already have an EventTrigger; enter, exit and click entries are
		// appended to it.
		EventTrigger trigger = _character.GetComponent<EventTrigger>();
        EventTrigger.Entry entryOnEnter = new EventTrigger.Entry();
		EventTrigger.Entry entryOnExit = new EventTrigger.Entry();
		EventTrigger.Entry entryOnClick = new EventTrigger.Entry();
        entryOnEnter.eventID = EventTriggerType.PointerEnter;
        entryOnEnter.callback.AddListener( delegate( BaseEventData data) { OnPointerEnterDelegate((PointerEventData)data); } );
        trigger.triggers.Add(entryOnEnter);
		entryOnExit.eventID = EventTriggerType.PointerExit;
        entryOnExit.callback.AddListener( delegate( BaseEventData data) { OnPointerExitDelegate((PointerEventData)data); } );
        trigger.triggers.Add(entryOnExit);
        entryOnClick.eventID = EventTriggerType.PointerClick;
        entryOnClick.callback.AddListener( delegate( BaseEventData data) { OnPointClickDelegate((PointerEventData)data); } );
        trigger.triggers.Add(entryOnClick);
    }

    // onOver 가 실행되지 않는 상황은 같은 BoxCollider에서 온오버가 동시에 실행될때만 실행됨.
    // 그에따라 팝업이 활성화될때는 팝업을 풋하는 현재커서상황에 따라서 판별이 필요함.
    private void OnPointerEnterDelegate (PointerEventData data) {
        // Ignores the hover when the cursor is over something the UI camera hits.
        if (UICamera.Raycast(MouseControl.Instance.transCursor.transform.position))
            return;
        
    	// Hover reacts only in the Move and SetupTurn phases.
    	if ( PhaseManager.Instance.CurrentType != PhaseType.Move && PhaseManager.Instance.CurrentType != PhaseType.SetupTurn ) return;

    	if (DialogueManager.isActive)
    		return;

		//if in Mission popup or others. no hover
		if (FunctionPopupBase.Popups.Count == 0)
		{
			ShowStrokeByGradeColor();

			_character.Hud.ShowStatusInfo( _character.CurMovPower, _character.CurCombatPower );
			ArrivalIndicatorManager.Instance.Find(_character).SetPointFocused(true);
			if (_character.ReadyToEnter) ArrivalCharThumbManager.Instance.SetThumbFocused(_character, true);
			MouseControl.SetCursor( MouseCursorType.Maginifier);
		}
	}

	/// <summary>
	/// Exit has no guards, so it always hides the outline and status, even when enter returned
	/// early.
	/// </summary>
	private void OnPointerExitDelegate (PointerEventData data) {
		HideStrokeByGradeColor();

		_character.Hud.HideStatusInfo();
		ArrivalIndicatorManager.Instance.Find(_character).SetPointFocused(false);
		if (_character.ReadyToEnter) ArrivalCharThumbManager.Instance.SetThumbFocused(_character, false);
		MouseControl.SetToDefault();
	}

	private void OnPointClickDelegate(PointerEventData data) {
        if (UICamera.Raycast(MouseControl.Instance.transCursor.transform.position))
            return;

        // Clicks open the tooltip only in the Move phase.
        if ( PhaseManager.Instance.CurrentType != PhaseType.Move ) return;

		if (FunctionPopupBase.Popups.Count > 0)
			return;

		//For Only Stage View
		if ( ViewLoader.Instance.CurrentViewType != ViewType.StageView ) return;

		// Maps the world position through the main camera's viewport into UI camera space, so the
		// tooltip appears over the character.
		Vector3 viewPos = _camera.WorldToViewportPoint( _character.transform.position );
		viewPos = UICamera.mainCamera.ViewportToWorldPoint( viewPos );
		CharacterInfoToolTip.Instance.Show( _character, viewPos );
	}

    /// <summary>
    /// With no name, takes the last supporting effect in the list; with a name, takes the first
    /// match. Either way, it picks one random comment key, localizes it, and shows it in a balloon.
    /// </summary>
    public void ShowTalkBallonAboutAllSupFXs(string specSupFxUName = null)
    {
        var supFxList = _character.ActionController.SupFXsOnUnit;

        if(supFxList == null || supFxList.Count == 0)
            return;

        List<string> commentList = new List<string>();

        if(string.IsNullOrEmpty(specSupFxUName))
        {
            // A string with three keys between separators splits into three entries, and Range(0,
            // 3) picks index 0, 1 or 2.
            var targetCommentStr = supFxList[supFxList.Count - 1].StrSupComments?.Split(DIConstants.SeparatorChar);

            if(targetCommentStr != null && targetCommentStr.Length > 0)
                commentList.Add(targetCommentStr[UnityEngine.Random.Range(0, targetCommentStr.Length)]);
            
        }
        else
        {
            if(supFxList.Exists( x => x.UName == specSupFxUName ) == false)
                return;
        
            var targetCommentStr = supFxList.Find( x => x.UName == specSupFxUName ).StrSupComments?.Split(DIConstants.SeparatorChar);

            if(targetCommentStr != null && targetCommentStr.Length > 0)
                commentList.Add(targetCommentStr[UnityEngine.Random.Range(0, targetCommentStr.Length)]);
        }

        // Each branch adds at most one key, so the following random pick always takes index 0.
        if (commentList.Count == 0)
            return;

        string llogginMsg = Localization.Get(commentList[UnityEngine.Random.Range(0, commentList.Count)], true);

        CommonTalkBalloon.Show( llogginMsg, _character );
    }

    private void SetStrokColorByGradeColor()
    {
		// Grades outside the switch keep black; the result gets 0.05 added to each RGB channel, so
		// (0.9,0.9,0.9,1) becomes (0.95,0.95,0.95,1).
		Color	strokeClr = new Color(0, 0, 0, 1);

    	switch(_character.Grade)
    	{
    		case CharacterGrade.NORMAL:
    		strokeClr = UIColor.CharNormalWhite;
    		break;

    		case CharacterGrade.RARE:
    		strokeClr = UIColor.CharRareLight;
    		break;

    		case CharacterGrade.UNIQUE:
    		strokeClr = UIColor.CharUniqueLight;
    		break;
    	}
		//URP
		_characterOutline.Color = strokeClr + new Color(0.05f, 0.05f, 0.05f, 0);
	}

    public void ShowStrokeByGradeColor()
    {
		//URP
    	Color strokeAlpha = _characterOutline.Color;
    	strokeAlpha.a = 1;
    	_characterOutline.Color = strokeAlpha;
    }

    public void HideStrokeByGradeColor()
    {
    	//URP
    	Color strokeAlpha = _characterOutline.Color;
    	strokeAlpha.a = 0;
    	_characterOutline.Color = strokeAlpha;
    }

	public void ShowGoldAcquireEffect(bool isRobbery) {
        // Sits under the same parent at the character's local position, scaled to 0.015.
        Transform goldAcquireEffect = UILoader.SpawnByPath("Prefabs/Effects/GoldAcquireEffect");
        goldAcquireEffect.SetParent(_character.transform.parent);
        goldAcquireEffect.localPosition = _character.transform.localPosition;
        goldAcquireEffect.localScale = Vector3.one * 0.015f;
        goldAcquireEffect.GetComponent<GoldAcquireEffect>().Play((int)ParticleEffectType.GoldAcquire, _character.Camp, 0.2f);

		// Moribund loops, so the return to the earlier state happens when its first loop
		// completes.
		if (isRobbery) {
			ChangeState( AnimationStateType.Moribund, true );
		}
	}

	public void ShowFameAcquireEffect(CampType camp) {
        // Uses the same effect prefab and the given camp instead of the character's own.
        Transform goldAcquireEffect = UILoader.SpawnByPath("Prefabs/Effects/GoldAcquireEffect");
        goldAcquireEffect.SetParent(_character.transform.parent);
        goldAcquireEffect.localPosition = _character.transform.localPosition;
        goldAcquireEffect.localScale = Vector3.one * 0.015f;
        goldAcquireEffect.GetComponent<GoldAcquireEffect>().Play((int)ParticleEffectType.FameAcquire, camp);
	}

	public void Destroy()
	{
		// Only drops the character reference; the outline and trigger entries remain on the
		// object.
		_character = null;
	}
}
