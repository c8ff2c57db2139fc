/// <summary>
/// Theme 12 prologue view: Awake publishes this instance and hides skip. EndPrologue resets
/// _isPlaying, loads the inn lobby view through ViewLoader and leaves the skip button hidden.
/// </summary>
public class Theme12PrologueView : PrologueViewBase
{
	private static Theme12PrologueView _instance;

	public static Theme12PrologueView Instance => _instance;

	public override ViewType ViewType => ViewType.Theme12PrologueView;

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
