using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Sara in the attic. She walks along x inside the current room's playable range and faces the way
/// she walks.
/// </summary>
public class AtticPlayableChar : MonoBehaviour
{
    [SerializeField] private Transform _balloonPos;
    [SerializeField] private float _moveSpeed = 3f;

    public AtticAnimController animController;

    private bool _isMoving;

    public bool IsMoving => _isMoving;

    public Vector3 GetBalloonPosition()
    {
        return _balloonPos.position;
    }

    /// <summary>
    /// The callback runs on arrival; a walk stopped on the way does not run it.
    /// </summary>
    public void StartMoving(Vector2 destination, Action callback = null)
    {
        float targetX = destination.x;
        Vector2 rangeX = InnAtticManager.Instance.GetPlayableRangeXAtCurrentRoom();
        // A zero range means no room is loaded, so nothing limits the walk.
        if (rangeX != Vector2.zero)
            targetX = Mathf.Clamp(targetX, rangeX.x, rangeX.y);

        StopAllCoroutines();
        _isMoving = true;
        LookAtX(targetX);
        animController.SetState(1);
        StartCoroutine(MoveTo(targetX, callback));
    }

    private IEnumerator MoveTo(float targetX, Action callback)
    {
        while (transform.position.x != targetX)
        {
            var pos = transform.position;
            pos.x = Mathf.MoveTowards(pos.x, targetX, _moveSpeed * Time.deltaTime);
            transform.position = pos;
            yield return null;
        }

        SetStopped();
        callback?.Invoke();
    }

    public void StopAutoMoving()
    {
        StopAllCoroutines();
        SetStopped();
    }

    public void LookAtThis(Transform target)
    {
        LookAtX(target.position.x);
    }

    private void SetStopped()
    {
        _isMoving = false;
        animController.SetState(0);
    }

    /// <summary>
    /// A positive x scale faces right; a target straight above or below keeps the facing.
    /// </summary>
    private void LookAtX(float targetX)
    {
        if (targetX == transform.position.x)
            return;

        var scale = transform.localScale;
        scale.x = Mathf.Abs(scale.x) * (targetX > transform.position.x ? 1f : -1f);
        transform.localScale = scale;
    }
}
