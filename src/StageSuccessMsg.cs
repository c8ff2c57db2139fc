/*
 * Shows a stage-success message for the given week through an Animator. When finished, it hides
 * the animation, runs the stored callback through the base class and despawns.
 */
using UnityEngine;

public class StageSuccessMsg : UIMecanimEffect
{
	[SerializeField]
	private UILabel labelDesc;

	[SerializeField]
	private Animator animRoot;

	private void Awake()
	{
		animRoot.gameObject.SetActive(value: false);
	}

	public void Play(int week, System.Action callback)
	{
		labelDesc.text = string.Format(Localization.Get("STRSYS_UI_STAGE_MSG_SUCCESSSTAGE"), week);
		_callback = callback;
		animRoot.gameObject.SetActive(value: true);
	}

	public override void OnFinished()
	{
		animRoot.gameObject.SetActive(value: false);
		base.OnFinished();
		UILoader.Despawn(base.transform);
	}
}
