/*
 * A floating number that shows a change in doubt. Play picks the increase or decrease image and
 * labels the value. It then moves the object 70 units up while fading it. OnFinished hides and
 * despawns it.
 */
using UnityEngine;

public class DoubtVariationEffect : MonoBehaviour
{
	public GameObject doubtImgIncrease;

	public GameObject doubtImgDecrease;

	public UILabel doubtLabel;

	public TweenPosition tween;

	public TweenAlpha tweenAlpha;

	public void Play(int value, Vector3 pos)
	{
		// Zero counts as an increase and shows "+0"; negative values already carry their minus
		// sign.
		if (value >= 0)
		{
			doubtImgIncrease.SetActive(value: true);
			doubtImgDecrease.SetActive(value: false);
			doubtLabel.text = $"+{value}";
		}
		else
		{
			doubtImgIncrease.SetActive(value: false);
			doubtImgDecrease.SetActive(value: true);
			doubtLabel.text = $"{value}";
		}
		base.gameObject.SetActive(value: true);
		tween.ResetToBeginning();
		tweenAlpha.ResetToBeginning();
		tween.from = pos;
		tween.to = new Vector3(pos.x, pos.y + 70f, pos.z);
		tween.PlayForward();
		tweenAlpha.PlayForward();
	}

	public void OnFinished()
	{
		base.gameObject.SetActive(value: false);
		UILoader.Despawn(base.transform);
	}
}
