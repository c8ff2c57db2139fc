/*
 * Shows a skill text that fades out; OnFinished runs the callback once and despawns.
 */
using TMPro;
using UnityEngine;

public class GetSkillEffect : MonoBehaviour
{
	[SerializeField]
	private TMP_Text _textEffect;

	[SerializeField]
	private TweenAlpha _refTweenAlpha;

	private System.Action _callbackFinish;

	public void Play(string textEffect, System.Action callback)
	{
		_textEffect.text = textEffect;
		base.gameObject.SetActive(value: true);
		// The value runs from 2 to 0 over the TweenAlpha's duration and is capped at 1. The text
		// stays fully opaque for the first half, then fades linearly.
		LeanTween.value(_textEffect.gameObject, 2f, 0f, _refTweenAlpha.duration).setOnUpdate(delegate(float val)
		{
			_textEffect.alpha = ((val > 1f) ? 1f : val);
		});
		_callbackFinish = callback;
	}

	public void OnFinished()
	{
		_callbackFinish?.Invoke();
		_callbackFinish = null;
		base.gameObject.SetActive(value: false);
		UILoader.Despawn(base.transform);
	}
}
