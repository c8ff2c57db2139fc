/*
 * Shows the turn number through an Animator. When it finishes, it runs the stored callback first,
 * then hides the animation and despawns the object.
 */
using UnityEngine;

public class TurnInfoMsg : UIMecanimEffect
{
	public UILabel turnLabel;

	public Animator animRoot;

	private void Awake()
	{
		animRoot.gameObject.SetActive(value: false);
	}

	public void Play(int turn, System.Action callback)
	{
		animRoot.gameObject.SetActive(value: true);
		turnLabel.text = turn.ToString();
		_callback = callback;
	}

	public override void OnFinished()
	{
		base.OnFinished();
		animRoot.gameObject.SetActive(value: false);
		UILoader.Despawn(base.transform);
	}
}
