/// <summary>
/// Theme 08 prologue view: Awake registers the static Instance and hides the skip button. Ending
/// the prologue clears _isPlaying, opens InnLobbyView and re-hides the skip button.
/// </summary>
public class Theme08PrologueView : PrologueViewBase
{
	private static Theme08PrologueView _instance;

	public static Theme08PrologueView Instance => _instance;

	public override ViewType ViewType => ViewType.Theme08PrologueView;

	private void Awake()
	{
		_instance = this;
		_buttonSkip.gameObject.SetActive(value: false);
	}

	public override void EndPrologue()
	{
		_isPlaying = false;
		ViewLoader.Instance.LoadView(ViewType.InnLobbyView);
		_buttonSkip.gameObject.SetActive(value: false);
	}
}
