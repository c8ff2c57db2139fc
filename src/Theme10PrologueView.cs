/// <summary>
/// Theme 10 prologue view: on Awake it becomes the static Instance and its skip button is hidden.
/// EndPrologue clears _isPlaying, switches to the inn lobby and hides skip.
/// </summary>
public class Theme10PrologueView : PrologueViewBase
{
	private static Theme10PrologueView _instance;

	public static Theme10PrologueView Instance => _instance;

	public override ViewType ViewType => ViewType.Theme10PrologueView;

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
