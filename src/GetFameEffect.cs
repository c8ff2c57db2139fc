/*
 * An Animator-driven popup for a fame change. The int overload formats the number with a plus sign
 * and plays the positive or negative feedback. The string overload only sets the text.
 */
using MoreMountains.Feedbacks;
using TMPro;
using UnityEngine;

public class GetFameEffect : UIMecanimEffect
{
	[SerializeField]
	private TMP_Text _labelVariable;

	[SerializeField]
	private MMFeedbacks _feedbackPositive;

	[SerializeField]
	private MMFeedbacks _feedbackNegative;

	public void Play(string textVar)
	{
		_labelVariable.text = textVar;
	}

	public void Play(int intVar)
	{
		_labelVariable.text = TextEffect.AddPlusSign(intVar);
		if (intVar >= 0)
		{
			_feedbackPositive.PlayFeedbacks();
		}
		else
		{
			_feedbackNegative.PlayFeedbacks();
		}
	}

	public override void OnFinished()
	{
		base.OnFinished();
		UILoader.Despawn(base.transform);
	}
}
