/*
 * Moves a battle unit from its current tile to a destination tile over successive Update calls,
 * choosing facing and walk animation from the angle between the two tiles. Start records the
 * target point, speed and callback. Update steps the position and, once close enough, stops,
 * stores the new tile position and invokes the callback. WarpTask offers the same interface with
 * empty methods.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 시작과 탈출을 담당.
/// 역할 수행 중에는 Update에게 역할을 위임.
/// </summary>
public class MoveTask : ActionTask
{
    private System.Action _callback;
    private Tile _curTile;
    private Tile _destTile;
    private List<Tile> _path;
    private Vector3 _destPos;
    private float _moveSpeed;
    private float _angleBetweenCurAndDest;
    private bool _isActive;
    public override bool IsActive => _isActive;

    public override void Start(Tile dest, float speed = 1f, System.Action callback = null)
    {
        _curTile = RefTileMap.GetTile(target.Camp, target.TilePosition);
        _destTile = dest;
        _destPos = dest.transform.position;
        // Base speed is 1.5 times the argument. A destination type at or above ENEMY_PART1_2_TILE
        // doubles it, otherwise a same-row move multiplies it by 1.7, with the skeleton timeScale
        // matched. Speed 1 thus gives 3 or 2.55.
        _moveSpeed = speed * 1.5f;
        //in RowSkillTile
        if (_curTile.tilePos.row == _destTile.tilePos.row &&
            _destTile.RelatedSkillTile?.SupFXsOnTile.Exists(x => 
            x.SupType == SupportType.R_DROPIN_ST || x.SupType == SupportType.R_WARP_ST) == true &&
            _destTile.tilePos.lane == DIConstants.LaneNumOfSkillTile)
        {
            // On the skill-tile lane with a drop-in or warp effect, the target point shifts 0.7 to
            // the right for SUNNY and to the left otherwise.
            _destPos.x += target.Camp == CampType.SUNNY ? 0.7f : -0.7f;
        }
        if (_destTile.type >= TileType.ENEMY_PART1_2_TILE)
        {
            _moveSpeed *= 2f;
            target.AnimationController.SkeletonAnimation.timeScale = _moveSpeed;
        }
        else if (_curTile.tilePos.row == _destTile.tilePos.row)
        {
            _moveSpeed *= 1.7f;
            target.AnimationController.SkeletonAnimation.timeScale = _moveSpeed;
        }
        _callback = callback;
        _isActive = true;
        Vector3 deltaXY = _destTile.transform.position - _curTile.transform.position;
        // Angle in degrees from tile to tile, which Update uses to pick the walk direction.
        _angleBetweenCurAndDest = Mathf.Atan2(deltaXY.y, deltaXY.x) * Mathf.Rad2Deg;
    }
    public override void Update(float dt)
    {
        if (!_isActive) return;
        // Within 45 degrees of horizontal the unit walks facing left or right; otherwise it uses
        // the front-walk state.
        if (Mathf.Abs(_angleBetweenCurAndDest) >= 135f)
        {
            target.AnimationController.LookToLeft(true);
            if (target.AnimationController.CurrentState != AnimationStateType.Walk) target.AnimationController.ChangeState(AnimationStateType.Walk, false);
        }
        else if (Mathf.Abs(_angleBetweenCurAndDest) <= 45f)
        {
            target.AnimationController.LookToLeft(false);
            if (target.AnimationController.CurrentState != AnimationStateType.Walk) target.AnimationController.ChangeState(AnimationStateType.Walk, false);
        }
        else
        {
            if (target.AnimationController.CurrentState != AnimationStateType.Walk_front) target.AnimationController.ChangeState(AnimationStateType.Walk_front, false);
        }
        var cur = target.transform.position;
        var next = Vector3.MoveTowards(cur, _destPos, _moveSpeed * dt);
        target.transform.position = next;
        // Distance is measured from the position before this frame's step, so arrival registers on
        // the frame after the unit comes within 0.05.
        if (Vector3.Distance(_destPos, cur) < 0.05f)
        {
            Stop();
            target.SetupTilePosition(_destTile.tilePos);
            _callback?.Invoke();
        }
    }
    /// <summary>
    /// exit
    /// </summary>
    public override void Stop()
    {
        _isActive = false;
    }
}
public class WarpTask : ActionTask
{
    /// <summary>
    /// Always reports active and does nothing in Start, Update or Stop.
    /// </summary>
    public override bool IsActive => true;
    public override void Start(Tile dest, float speed = 1F, System.Action callback = null)
    {
    }

    public override void Update(float dt)
    {
    }

    public override void Stop()
    {
    }
}
