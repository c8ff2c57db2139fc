/*
 * Shows a stage-start card with week, title, commenter icon and key sentence, played by one tween.
 * The tweened object is hidden until Play and hides again when the tween finishes, just before the
 * callback runs.
 */
using UnityEngine;

public class StageStartEffect : MonoBehaviour
{
	[SerializeField]
	private UITweener _tween;

	[SerializeField]
	private UILabel _labelWeek;

	[SerializeField]
	private UILabel _labelTitle;

	[SerializeField]
	private UILabel _labelKeySentence;

	[SerializeField]
	private UISprite _imgCommenterToken;

	private void Awake()
	{
		_tween.gameObject.SetActive(value: false);
	}

	public void Play(int week, string title, int commenterType, string keySentence, System.Action callback)
	{
		_tween.gameObject.SetActive(value: true);
		_labelWeek.text = string.Format(Localization.Get("STRSYS_UI_STAGE_COMMON_WEEKCOUNT"), week);
		_labelTitle.text = title;
		// The commenter icon may be unassigned, and then it is skipped.
		if (_imgCommenterToken != null)
		{
			_imgCommenterToken.spriteName = DICommonResourceNames.GetSpriteName_CommenterIcon(commenterType);
		}
		_labelKeySentence.text = keySentence;
		_tween.SetOnFinished(delegate
		{
			_tween.gameObject.SetActive(value: false);
			callback?.Invoke();
		});
		_tween.ResetToBeginning();
		_tween.PlayForward();
	}
}
