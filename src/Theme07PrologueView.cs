/// <summary>
/// Theme 07 prologue: Awake stores this as Instance and hides the skip button. EndPrologue clears
/// _isPlaying, loads the inn lobby view and hides the button again.
/// </summary>
public class Theme07PrologueView : PrologueViewBase
{
	private static Theme07PrologueView _instance;

	public static Theme07PrologueView Instance => _instance;

	public override ViewType ViewType => ViewType.Theme07PrologueView;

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
