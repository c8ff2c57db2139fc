/*
 * A marker that tracks where a character will arrive. SetCharacter fills the thumbnail, tints the
 * arrow by grade and stores the target and its world position. Each LateUpdate maps that position
 * from the main camera into the UI camera's space. When the target is null, not ReadyToEnter, or
 * Staying, it asks ArrivalCharThumbManager to remove it.
 */
using UnityEngine;

public class ArrivalCharacterThumb : CharacterThumbnail
{
	public UISprite arrow;

	private CharacterInStage _target;

	private Vector3 _targetArrivalPosition;

	private Camera _camera;

	public TweenScale tween;

	public CharacterInStage Target => _target;

	private void Start()
	{
		_camera = Camera.main;
		if (_camera == null)
		{
			Debug.LogError("UI Main Camera is null");
		}
	}

	public void SetCharacter(CharacterInStage character, Vector3 position)
	{
		if (character == null)
		{
			return;
		}
		SetCharacterThumbnail(character);
		// Any grade other than the three listed leaves the arrow opaque black.
		Color color = new Color(0f, 0f, 0f, 1f);
		switch (character.Grade)
		{
		case CharacterGrade.NORMAL:
			color = UIColor.CharNormal;
			break;
		case CharacterGrade.RARE:
			color = UIColor.CharRare;
			break;
		case CharacterGrade.UNIQUE:
			color = UIColor.CharUnique;
			break;
		}
		arrow.color = color;
		_target = character;
		_targetArrivalPosition = position;
	}

	public void SetPosition(Vector3 position)
	{
		_targetArrivalPosition = position;
		ThumbTweenScale(0.1f, 0.6f);
	}

	private void LateUpdate()
	{
		if (_camera != null)
		{
			if (_target == null || !_target.ReadyToEnter || _target.State == CharStateInStage.Staying)
			{
				ArrivalCharThumbManager.Instance.RemoveThumb(this);
				return;
			}
			// The viewport point links the two cameras: the same 0..1 screen point becomes a world
			// point for the UI camera.
			Vector3 position = _camera.WorldToViewportPoint(_targetArrivalPosition);
			position = UICamera.mainCamera.ViewportToWorldPoint(position);
			base.transform.position = position;
		}
	}

	public void ThumbTweenScale(float from, float to)
	{
		tween.from = new Vector3(from, from, 1f);
		tween.to = new Vector3(to, to, 1f);
		tween.ResetToBeginning();
		tween.PlayForward();
	}
}
