/*
 * Moves a stage character through scripted walks, toward the inn or off the stage, with one task
 * object per movement. A caller sets target, calls Start, then calls Update with the frame time
 * until the task invokes its callback; in both tasks Stop only clears the active flag.
 * EnterInnTask walks the character up to the inn and fades it out, and a rejected character
 * reappears, walks to a nearby offset point and fades again. GoAwayTask fades the character while
 * moving it a fixed distance, and it finishes only when both the move and the fade are done.
 */
using System;
using Spine;
using UnityEngine;



public abstract class ActionTask {
	/// <summary>
	/// Uses the free-mode tile map when StageView is in free mode and the regular stage tile map
	/// otherwise.
	/// </summary>
	protected TileMap RefTileMap{
		get{
			if(!StageView.Instance.IsFreeMode){
				return StageManager.Instance.tileMap;
			}
			else{
				return FM_StageManager.Instance.fmTileMap;
			}
		}
	}
	public abstract bool IsActive { get; }
	/// <summary>
	/// Must be assigned before Start, which reads its transform and camp.
	/// </summary>
	public CharacterInStage target;
	public abstract void Start(Tile dest, float speed = 1f, Action callback = null);
	public abstract void Update(float dt);
	public abstract void Stop();
}


public class EnterInnTask : ActionTask {
	private bool _isActive;
	public override bool IsActive{
		get{
			return _isActive;
		}
	}
	private Vector3 _destPosForEnter;
	private Vector3 _destPosForTurnAway;
	private Action _callback;
	private float _movespeed;
	private bool _isInTurnAway;
	public override void Start(Tile dest, float speed = 1f, Action callback = null){
		// The step per Update is _movespeed * dt; speed 1 and dt 0.02 move 0.07 units.
		_movespeed = speed * 3.5f;
		_callback = callback;
		_destPosForEnter = InnManagerOnStage.Instance.transform.position;
		// Range(0,5) returns 0 to 4, so the x offset is 0 to 1.0 in steps of 0.25, positive for
		// Alpha and negative for other camps.
		float xOffset = 0.25f * UnityEngine.Random.Range(0,5) * (target.Camp == CampType.Alpha ? 1 : -1);
		// Range(-1,2) returns -1, 0 or 1, giving a y offset of -1.2, -1.0 or -0.8 below the inn.
		float yOffset = -1f + 0.2f * UnityEngine.Random.Range(-1,2);
		_destPosForTurnAway = new Vector3(_destPosForEnter.x + xOffset, _destPosForEnter.y + yOffset, _destPosForEnter.z);
		_isInTurnAway = false;
		_isActive = true;  
	}
	public override void Update(float dt){
		if(!_isActive || target.IsUseless || target.State == CharStateInStage.Staying){
			return;
		}
		Vector3 curPos = this.target.transform.position;
		if(!_isInTurnAway){
			if(target.AnimationController.CurrentState != AnimationStateType.Walk_back){
    			target.AnimationController.ChangeState( AnimationStateType.Walk_back );
			}
			Vector3 nextPos = Vector3.MoveTowards(curPos, _destPosForEnter, _movespeed * dt);
        	target.transform.position = nextPos;
			// Arrival is judged on the vertical gap only, then the position is snapped exactly.
			if(Mathf.Abs(_destPosForEnter.y - curPos.y) < 0.05f){
				// Deactivates before the 0.1 s fade so Update stops moving it; on rejection the
				// completion reactivates the task in turn-away mode.
				this.Stop();
				target.transform.position = _destPosForEnter;
    			LeanTween.alpha(this.target.transform.gameObject, 0f, 0.1f).setOnComplete(() => {
    				if(!target.IsRejected){
        				_callback?.Invoke();
					}
    				else{
						target.AnimationController.SkeletonAnimation.skeleton.A = 1f;
        				_isInTurnAway = true;
        				_isActive = true;
					}

				});
			}
		}
		else{
			if(target.AnimationController.CurrentState != AnimationStateType.Walk_front){
    			target.AnimationController.ChangeState( AnimationStateType.Walk_front);
			}
			target.Hud.ShowExpression(CharExpressionType.DISPLEASED);
			// The walk away runs at 80% of the entry speed, and arrival here uses full 3D
			// distance.
			Vector3 nextPos = Vector3.MoveTowards(curPos, _destPosForTurnAway, _movespeed * dt * .8f);
        	target.transform.position = nextPos;
			if(Vector3.Distance(_destPosForTurnAway, curPos) < 0.05f){
				this.Stop();
				target.transform.position = _destPosForTurnAway;
    			LeanTween.alpha(this.target.transform.gameObject, 0f, 0.2f).setOnComplete(() => {
    				_callback?.Invoke();
				});
			}
		}

	}
	public override void Stop(){
		_isActive = false;
	}
}


public class GoAwayTask : ActionTask {
	private Vector3 _destPos;
	private Action _callback;
	private float _movespeed;
	private bool _isActive;
	public override bool IsActive{
		get{
			return _isActive;
		}
	}
	private bool _goToDungeon = true;
	public override void Start(Tile dest, float speed = 1f, Action callback = null){
		_movespeed = speed * 2f;
		// A Spawn tile puts the destination 0.6 above the current position; any other tile puts it
		// 1 below.
		_destPos = this.target.transform.position + new Vector3(0,dest.type == TileType.Spawn ? 0.6f : -1,0);
		_goToDungeon = dest.type == TileType.Spawn ? false : true;
		Start(callback);
	}
	private bool _isTweenAlpha;
	/// <summary>
	/// Called alone, this reuses _destPos and _goToDungeon from the last Start(Tile...), or their
	/// field defaults (zero vector and true).
	/// </summary>
	public void Start(Action callback = null){   //for manual on stage
		_callback = callback;
		_isActive = true;
		LTDescr tween = LeanTween.alpha(target.transform.gameObject, 0f, 0.4f);
		_isTweenAlpha = true;
		tween.setOnComplete(()=>{_isTweenAlpha=false;});
		AnimationStateType animType = _goToDungeon ? AnimationStateType.VacTime_GoOut : AnimationStateType.VacTime_LatOut;
		if(target.AnimationController.CurrentState != animType){
			target.AnimationController.ChangeState( animType );
		}
	}
	public override void Update(float dt){
		if(target.IsUseless || !_isActive){
			return;
		}
		Vector3 curPos = this.target.transform.position;
		Vector3 nextPos = Vector3.MoveTowards(curPos, _destPos, _movespeed * dt);
       	target.transform.position = nextPos;
		// Both the arrival and the 0.4 s fade must finish. With speed 1 (2 units/s), the 1-unit
		// drop takes 0.5 s, so the movement decides; the 0.6 rise takes 0.3 s, so the character
		// waits for the fade.
		if(Mathf.Abs(_destPos.y - curPos.y) < 0.05f && !_isTweenAlpha) {
			this.Stop();
			target.transform.position = _destPos;
			_callback?.Invoke();
		}
	}
	public override void Stop(){
		_isActive = false;
	}
}
