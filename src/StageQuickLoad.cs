/*
 * Plays a sideways slide with a message and randomly ordered wisp faces. Play sets the slide
 * direction and starts the tween. Halfway through its duration it runs the start callback once.
 * When the tween finishes, it runs the finish callback and despawns the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageQuickLoad : MonoBehaviour
{
	[SerializeField]
	private UISprite[] _wispFace;

	[SerializeField]
	private UILabel _textLoadMsg;

	[SerializeField]
	private TweenPosition _tween;

	public float tweenLeftPos;

	public float tweenRightPos;

	private System.Action _callbackSwap;

	public void Play(bool toPast, string message, System.Action callbackStart, System.Action callbackFinish)
	{
		_textLoadMsg.text = message;
		SetWispFaceVariation();
		_callbackSwap = callbackStart;
		// The swap fires at the tween's midpoint; a 1-second tween calls callbackStart after 0.5
		// s.
		StartCoroutine(CheckQuickLoad(_tween.duration * 0.5f));
		if (toPast)
		{
			_tween.from = new Vector3(tweenRightPos, 0f, 0f);
			_tween.to = new Vector3(tweenLeftPos, 0f, 0f);
		}
		else
		{
			_tween.from = new Vector3(tweenLeftPos, 0f, 0f);
			_tween.to = new Vector3(tweenRightPos, 0f, 0f);
		}
		_tween.SetOnFinished(delegate
		{
			callbackFinish?.Invoke();
			UILoader.Despawn(base.gameObject.transform);
		});
		_tween.ResetToBeginning();
		_tween.PlayForward();
	}

	private IEnumerator CheckQuickLoad(float time)
	{
		yield return new WaitForSeconds(time);
		_callbackSwap?.Invoke();
		_callbackSwap = null;
	}

	private void SetWispFaceVariation()
	{
		// Five distinct faces, so at most five _wispFace entries get a unique sprite.
		int[] faceNumbers = MakeRandomNumber(1, 6);
		for (int i = 0; i < _wispFace.Length; i++)
		{
			_wispFace[i].spriteName = "quickload_wispFace_" + faceNumbers[i];
		}
	}

	/// <summary>
	/// Returns minValue through maxValue - 1 in random order with no repeats; (1, 6) gives a
	/// shuffle of 1 to 5.
	/// </summary>
	private int[] MakeRandomNumber(int minValue, int maxValue)
	{
		List<int> list = new List<int>();
		for (int i = minValue; i < maxValue; i++)
		{
			list.Add(i);
		}
		int[] result = new int[maxValue - minValue];
		System.Random random = new System.Random();
		for (int index = 0; list.Count > 0; index++)
		{
			int picked = list[random.Next(0, list.Count)];
			result[index] = picked;
			if (!list.Remove(picked))
			{
				break;
			}
		}
		return result;
	}
}
